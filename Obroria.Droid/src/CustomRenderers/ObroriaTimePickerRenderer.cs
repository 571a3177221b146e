/*
 * Renders every TimePicker with the native background dropped and the margins and padding zeroed
 * on both the native control and the renderer, so the picker sits flush in its layout.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Obroria.Controls;
using Obroria.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(ObroriaTimePickerRenderer))]
namespace Obroria.Droid.CustomRenderers
{
    public class ObroriaTimePickerRenderer : TimePickerRenderer
    {
        public ObroriaTimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);
            // Runs only on first attach, not when the renderer is reused for another element.
            if (e.OldElement == null)
            {
                Control.Background = null;

                // Copies the existing parameters so that only the margins change.
                var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, 0);

                LayoutParameters = layoutParams;

                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0,0,0,0);
                this.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
