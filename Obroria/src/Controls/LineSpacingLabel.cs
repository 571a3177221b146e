/*
 * A Label that adds a LineSpacing number as an ordinary property, not a bindable one.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class LineSpacingLabel : Label
    {
        public LineSpacingLabel()
        {
        }

        public double LineSpacing { get; set; }
    }
}
