/*
 * Marker effect for scroll views, with no settings, resolved to the platform effect registered
 * under this routing id.
 */
using Xamarin.Forms;

namespace Obroria.Ui.Effects
{
    public class ScrollViewOverlayBottomSafeArea : RoutingEffect
    {
        public ScrollViewOverlayBottomSafeArea()
            : base("Obroria.ScrollViewOverlayBottomSafeArea")
        {
        }
    }
}
