/*
 * Fast-renderer label for NoScrollBarLabel that turns off both scroll bars on the native text view
 * once it exists.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

using Xamarin.Forms.Platform.Android.FastRenderers;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.NoScrollBarLabel), typeof(Obroria.Droid.CustomRenderers.NoScrollBarLabelRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    /// <summary>
    /// The base class is fully qualified because both imported namespaces define LabelRenderer, so
    /// the short name would be ambiguous.
    /// </summary>
    public class NoScrollBarLabelRenderer : Xamarin.Forms.Platform.Android.FastRenderers.LabelRenderer
    {
        public NoScrollBarLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            // The native control may not exist yet, for example during teardown, so the scroll bar
            // settings are skipped in that case.
            if (this.Control == null)
                return;
            else
            {
                this.Control.HorizontalScrollBarEnabled = false;
                this.Control.VerticalScrollBarEnabled = false;
            }
        }
    }
}
