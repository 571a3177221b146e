using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A label drawn underlined, as a link.
    /// </summary>
    public class UnderlineLabel : Label
    {
        public UnderlineLabel()
        {
            TextDecorations = TextDecorations.Underline;
        }
    }
}
