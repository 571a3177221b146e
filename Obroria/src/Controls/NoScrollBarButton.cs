/*
 * Declares a Xamarin.Forms Button subclass that adds no members or behavior.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class NoScrollBarButton : Button
    {
        public NoScrollBarButton()
        {
        }
    }
}
