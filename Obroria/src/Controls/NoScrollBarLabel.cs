/*
 * Declares a Xamarin.Forms Label subclass that adds no members or behavior.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class NoScrollBarLabel : Label
    {
        public NoScrollBarLabel()
        {
        }
    }
}
