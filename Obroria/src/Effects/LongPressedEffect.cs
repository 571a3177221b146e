/*
 * Xamarin.Forms routing effect resolved under the id "Obroria.LongPressedEffect", carrying a
 * settable command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Obroria.Effects
{
    public class LongPressedEffect : RoutingEffect
    {
        public LongPressedEffect() : base("Obroria.LongPressedEffect") { }

        public ICommand Command { get; set; }
    }
}
