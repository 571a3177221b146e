/*
 * Android label renderer that applies LineSpacingLabel.LineSpacing to the native TextView when an
 * element is attached. Spacing is not updated on later property changes.
 */
using Android.Content;
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.LineSpacingLabel), typeof(Obroria.Droid.CustomRenderers.LineSpacingLabelRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class LineSpacingLabelRenderer : LabelRenderer
    {
        public LineSpacingLabelRenderer(Context context) : base(context)
        {

        }

        protected LineSpacingLabel LineSpacingLabel { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // The label is cached only on first attach. When the element is replaced, spacing is
            // still read from the label cached earlier.
            if (e.OldElement == null)
            {
                LineSpacingLabel = (LineSpacingLabel)Element;
            }
            double lineSpacing = LineSpacingLabel.LineSpacing;
            Control.SetLineSpacing(1f, (float)lineSpacing);

            UpdateLayout();
        }
    }
}
