/*
 * Renders AdaptiveButton through the AppCompat button renderer. It turns off the native all-caps
 * text once, when a fresh element is attached. It then writes the element's TextColor back to the
 * native view each time IsEnabled changes.
 */
using Android.Content;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Button = Xamarin.Forms.Button;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.AdaptiveButton), typeof(Obroria.Droid.CustomRenderers.AdaptiveButtonRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class AdaptiveButtonRenderer : Xamarin.Forms.Platform.Android.AppCompat.ButtonRenderer
    {
        private Context context;

        public AdaptiveButtonRenderer(Context context) : base(context) 
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Returns early on a re-attach (OldElement set) or when there is no element or native
            // view, so all-caps is only cleared on the first attach.
            if (e.OldElement != null || Element == null || Control == null)
                return;

            Control.SetAllCaps(false);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Element != null && e.PropertyName == Button.IsEnabledProperty.PropertyName)
            {
                // Hard cast; the export attribute maps this renderer to AdaptiveButton.
                var button = (Obroria.Controls.AdaptiveButton)Element;
                // This runs after the base handler, so the native view ends up with the element's
                // TextColor after an IsEnabled change.
                Control.SetTextColor(button.TextColor.ToAndroid());
            }          
        }
    }
}
