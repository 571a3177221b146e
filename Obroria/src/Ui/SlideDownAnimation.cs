/*
 * Slides a view down by its measured height plus its bottom margin plus bottomPadding, over 400
 * ms. For example, 60 + 10 + 20 gives 90.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obroria.Ui
{
    public class SlideDownAnimation
    {
        public static async Task<bool> Animate(View view, double bottomPadding)
        {
            var bottomTabHeight = view.Measure(0, 0).Request.Height;
            var newY = bottomTabHeight + view.Margin.Bottom + bottomPadding;

            await view.TranslateTo(view.TranslationX, newY, 400, Easing.CubicInOut);
            return true;
        }
    }
}
