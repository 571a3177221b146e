/*
 * Label renderer for UnderlineLabel that underlines the native text after the standard setup and
 * logs a warning if that fails.
 */
using Android.Content;
using Android.Graphics;
using StructuredLogging;
using System;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.UnderlineLabel), typeof(Obroria.Droid.CustomRenderers.Droid.UnderlineLabelRenderer))]

namespace Obroria.Droid.CustomRenderers.Droid
{
    public class UnderlineLabelRenderer : LabelRenderer
    {
        public UnderlineLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            try
            {
                // The underline bit is ORed in, so paint flags that are already set stay set.
                Control.PaintFlags |= PaintFlags.UnderlineText;
            }
            catch (Exception ex)
            {
                // A failure here leaves the label shown without an underline instead of aborting
                // element setup.
                StructuredLogger.Warn($"Error underlining label: {ex}");
            }
        }
    }
}
