/*
 * Android image renderer that tints a TintableImage by applying a SrcIn color filter to the native
 * ImageView. The tint is applied on attach and again whenever TintColor changes. A TintColor of
 * Transparent means no tint: any existing filter is cleared and the image shows its own colors.
 */
using System.ComponentModel;
using Android.Content;
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.TintableImage), typeof(Obroria.Droid.CustomRenderers.TintableImageRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class TintableImageRenderer : ImageRenderer
    {
        public TintableImageRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            SetImageTintColor();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if(e.PropertyName == TintableImage.TintColorProperty.PropertyName)
            {
                SetImageTintColor();
            }
        }

        private void SetImageTintColor()
        {
            if (Control == null || Element == null)
                return;

            // Transparent is the "untinted" value. Clearing happens only when a filter is
            // currently set.
            if(((TintableImage)Element).TintColor.Equals(Color.Transparent))
            {
                if (Control.ColorFilter != null)
                {
                    Control.ClearColorFilter();
                }

                return;
            }

            // SrcIn keeps each pixel's alpha and replaces its color with the tint. For example, a
            // black icon with half-transparent edges becomes fully tinted with the same edge
            // alpha.
            Android.Graphics.PorterDuffColorFilter tintColorFilter = new Android.Graphics.PorterDuffColorFilter(((TintableImage)Element).TintColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcIn);
            Control.SetColorFilter(tintColorFilter);
        }
    }
}
