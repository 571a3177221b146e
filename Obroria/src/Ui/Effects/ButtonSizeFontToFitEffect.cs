/*
 * Marker effect resolved to the platform effect registered under this routing id; it has no
 * settings.
 */
using Xamarin.Forms;

namespace Obroria.Ui.Effects
{
    public class ButtonSizeFontToFitEffect : RoutingEffect
    {
        public ButtonSizeFontToFitEffect()
            : base("Obroria.ButtonSizeFontToFitEffect")
        {
        }
    }
}
