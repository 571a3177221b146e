/*
 * Routing effect that carries two alignment settings for the platform effect registered under its
 * id; both default to TextAlignment.Start.
 */
using Xamarin.Forms;

namespace Obroria.Ui.Effects
{
    public class ButtonTextAlignmentEffect : RoutingEffect
    {
        public ButtonTextAlignmentEffect()
            : base("Obroria.ButtonTextAlignmentEffect")
        {
        }

        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }
}
