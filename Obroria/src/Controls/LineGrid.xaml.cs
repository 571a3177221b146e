/*
 * Draws a translucent blue grid of evenly spaced vertical and horizontal lines on a SkiaSharp
 * canvas. The paint handler clears the canvas and passes the surface's pixel size to
 * DrawBackground. DrawBackground scales the spacing by screen density and centres the grid, so the
 * leftover space is split evenly between opposite edges.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public partial class LineGrid : ContentView
    {

        private const int LINE_SPACING = 25;
        /// <summary>
        /// Read once when the control is created. It turns the 25-unit spacing into surface pixels,
        /// for example 25 × 2.0 = 50 pixels.
        /// </summary>
        private readonly double _screenDensity = DeviceDisplay.MainDisplayInfo.Density;

        public LineGrid()
        {
            InitializeComponent();
        }

        private void DrawBackground(SKCanvas canvas, float canvasWidth, float canvasHeight)
        {
            int scaledSpacing = (int)(LINE_SPACING * _screenDensity);
            var paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = ObroriaColor.MapGridLineBlue.MultiplyAlpha(0.3).ToSKColor(),
                StrokeWidth = 3f
            };

            int remainderWidth = (int)(canvasWidth % scaledSpacing);
            // Starting at half a spacing plus half the remainder centres the lines. For example, a
            // width of 1080 with 50-pixel spacing leaves a remainder of 30, so the start is 40 and
            // lines fall at 40, 90 … 1040, leaving 40 pixels at each side.
            int startOffsetWidth = (scaledSpacing + remainderWidth) / 2;
            for (int x = startOffsetWidth; x < canvasWidth; x += scaledSpacing)
            {
                canvas.DrawLine(x, 0, x, canvasHeight, paint);
            }

            int remainderHeight = (int)(canvasHeight % scaledSpacing);
            // The same centring rule as for the columns, applied to the height.
            int startOffsetHeight = (scaledSpacing + remainderHeight) / 2;
            for (int y = startOffsetHeight; y < canvasHeight; y += scaledSpacing)
            {
                canvas.DrawLine(0, y, canvasWidth, y, paint);
            }
        }

        private void LineGridPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Clearing first stops lines from an earlier paint, at a different size, from staying
            // on screen.
            canvas.Clear();
            DrawBackground(canvas, info.Width, info.Height);
        }

    }
}
