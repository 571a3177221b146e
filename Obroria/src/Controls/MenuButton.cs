/*
 * A Button subclass that adds no members, so it behaves as a plain Button but is a distinct type.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class MenuButton : Button
    {
        public MenuButton()
        {
        }
    }
}
