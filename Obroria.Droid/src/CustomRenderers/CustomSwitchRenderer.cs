/*
 * Tints the switch track with CustomSwitch's SwitchOnColor or SwitchOffColor, chosen by the
 * checked state at the moment the element is attached. On Android 10 (API Q) and later it uses a
 * BlendModeColorFilter; earlier versions use the PorterDuff overload. The on state blends with
 * Saturation or Lighten, the off state with Darken.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.CustomSwitch), typeof(Obroria.Droid.CustomRenderers.CustomSwitchRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class CustomSwitchRenderer : SwitchRenderer
    {
        public CustomSwitchRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);

            // Hard cast; the export attribute maps this renderer to CustomSwitch.
            var view = (CustomSwitch)this.Element;

            if (Control.Checked)
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
                    Control.TrackDrawable.SetColorFilter(new BlendModeColorFilter(view.SwitchOnColor.ToAndroid(), BlendMode.Saturation));
                else
                    Control.TrackDrawable.SetColorFilter(view.SwitchOnColor.ToAndroid(), PorterDuff.Mode.Lighten);
            }
            else
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
                    Control.TrackDrawable.SetColorFilter(new BlendModeColorFilter(view.SwitchOffColor.ToAndroid(), BlendMode.Darken));              
                else               
                    Control.TrackDrawable.SetColorFilter(view.SwitchOffColor.ToAndroid(), PorterDuff.Mode.Darken);  
            }
        }
    }
}
