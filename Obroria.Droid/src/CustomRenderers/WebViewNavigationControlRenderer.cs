/*
 * Sizes a WebViewNavigationControl on the first attach. Its HeightRequest becomes the theme's
 * action bar height in device-independent units, and its image is the ic_arrow_back file. Its
 * ButtonWidth is 22 dp converted to pixels for the current display. The height is 0 when the theme
 * does not define the action bar size.
 */
using Android.Content;
using Android.Util;
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.WebViewNavigationControl), typeof(Obroria.Droid.CustomRenderers.WebViewNavigationControlRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class WebViewNavigationControlRenderer : ViewRenderer
    {
        private Context context;
        Thickness padding;

        public WebViewNavigationControlRenderer(Context context) : base(context) 
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null || Element == null)
                return;

            SetDimensions();
        }

        private void SetDimensions()
        {          
            var control = Element as WebViewNavigationControl;
            if (control != null)
            {
                padding = control.Padding;
                double barHeight = GetActionBarHeight();

                // HeightRequest takes device-independent units, which is why GetActionBarHeight
                // converts with FromPixels, whereas ButtonWidth below is given pixels.
                control.HeightRequest = barHeight;
                control.ImageSource = new FileImageSource
                {
                    File = "ic_arrow_back"
                };

                var desiredImageDimension = 22;
                // ApplyDimension multiplies 22 dp by the display density; at density 3.0 this
                // gives 66, and the cast truncates any fraction.
                var result = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, desiredImageDimension, Context.Resources.DisplayMetrics);
                control.ButtonWidth = result;
            }
        }

        private double GetActionBarHeight()
        {
            var value = new TypedValue();
            // Resolves the theme's actionBarSize attribute and falls back to 0 when the theme does
            // not define it.
            if (context.Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, value, true))
                return context.FromPixels(TypedValue.ComplexToDimensionPixelSize(value.Data, Android.Content.Res.Resources.System.DisplayMetrics));

            return 0;
        }
    }
}
