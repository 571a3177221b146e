/*
 * Routing effect resolved under the id "Obroria.BlurEffect", added and removed by ViewBlur.
 */
using Xamarin.Forms;

namespace Obroria.Effects
{
    public class ViewBlurEffect : RoutingEffect
    {
        public ViewBlurEffect() : base("Obroria.BlurEffect") { }
    }
}
