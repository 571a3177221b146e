/*
 * A ViewCell subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class CustomViewCell : ViewCell
    {
    }
}
