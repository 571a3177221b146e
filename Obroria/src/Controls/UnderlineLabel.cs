using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A label the platform renderer underlines, as a link.
    /// </summary>
    public class UnderlineLabel : Label
    {
    }
}
