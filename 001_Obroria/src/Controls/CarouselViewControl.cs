using Xamarin.Forms;

namespace Obroria.Controls
{
    public class CarouselViewControl : CarouselView
    {
    }
}
