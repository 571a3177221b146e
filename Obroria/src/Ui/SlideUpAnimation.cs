/*
 * Moves a view down by its measured height, then animates it back up without waiting for the
 * animation.
 */
using Xamarin.Forms;

namespace Obroria.Ui
{
    public class SlideUpAnimation
    {
        public static void Animate(View view)
        {
            var startY = view.TranslationY;
            view.TranslationY = view.Measure(0, 0).Request.Height;
            view.TranslateTo(view.TranslationX, startY, 400, Easing.CubicInOut);
        }
    }
}
