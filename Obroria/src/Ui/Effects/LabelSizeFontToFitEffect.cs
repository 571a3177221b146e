/*
 * Marker effect for labels, resolved to the platform effect registered under this routing id.
 */
using Xamarin.Forms;

namespace Obroria.Ui.Effects
{
    public class LabelSizeFontToFitEffect : RoutingEffect
    {
        public LabelSizeFontToFitEffect()
            : base("Obroria.LabelSizeFontToFitEffect")
        {

        }
    }

}
