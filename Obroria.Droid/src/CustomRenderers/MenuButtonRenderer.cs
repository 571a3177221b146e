/*
 * Renders MenuButton as a native button with left-aligned text and all-caps turned off.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.MenuButton), typeof(Obroria.Droid.CustomRenderers.MenuButtonRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class MenuButtonRenderer : ButtonRenderer
    {
        public MenuButtonRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // Does nothing on detach or when there is no native view.
            if (Element == null || Control == null)
            {
                return;
            }

            // Applied only when there was no previous element, so a re-attach skips this setup.
            if (e.OldElement == null)
            {
                Control.Gravity = GravityFlags.Left;
                Control.SetAllCaps(false);
            }
        }
    }
}
