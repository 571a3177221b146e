/*
 * Loads bitmaps from embedded assembly resources and turns them into SkiaSharp images, scaled to a
 * square sized for the device's pixel density.
 */
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;

namespace Obroria.Utils
{
    public class SKImageUtils
    {
        public static SKImage getSKImageFromBitMap(SKBitmap bitMap, int imageScale, SKFilterQuality filterQuality = SKFilterQuality.Medium)
        {
            SKImage image = null;

            if (bitMap != null)
            {
                // multipliye imageScale by device density to ensure the rendered view is high resolution
                int scalePixels = (int)(imageScale * DeviceDisplay.MainDisplayInfo.Density);
                // The output is always square, scalePixels by scalePixels, whatever the source
                // aspect; imageScale 25 at density 2.625 gives 65.625, truncated to 65 pixels.
                var scaledSKBitMap = bitMap.Resize(new SKImageInfo(scalePixels, scalePixels), filterQuality);
                image = SKImage.FromBitmap(scaledSKBitMap);
            }

            return image;
        }

        public static SKBitmap getSKBitmapFromEmbeddedResource(string resourceUrl, Assembly assembly)
        {
            SKBitmap sKBitmap = null;
            using (var stream = assembly.GetManifestResourceStream(resourceUrl))
            {
                // A resource name that is not found yields a null stream and so a null bitmap.
                if (stream != null)
                {
                    sKBitmap = SKBitmap.Decode(stream);
                }
            }

            return sKBitmap;
        }
    }
}
