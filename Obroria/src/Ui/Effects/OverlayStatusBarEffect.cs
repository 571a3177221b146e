/*
 * Marker effect with no settings, resolved to the platform effect registered under this routing
 * id.
 */
using Xamarin.Forms;

namespace Obroria.Ui.Effects
{
    public class OverlayStatusBarEffect : RoutingEffect
    {
        public OverlayStatusBarEffect()
            : base("Obroria.OverlayStatusBarEffect")
        {
        }
    }
}
