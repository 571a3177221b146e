using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A button whose text stays on one line.
    /// </summary>
    public class SingleLineButton : Button
    {
        public SingleLineButton()
        {
            LineBreakMode = LineBreakMode.TailTruncation;
        }
    }
}
