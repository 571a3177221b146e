using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A carousel whose items may be views themselves (the pairing wizard's screens): the view its
    /// template makes for such an item is a ContentView that shows the item view as its content.
    /// </summary>
    public class CarouselViewControl : CarouselView
    {
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is ContentView holder && holder.BindingContext is View screen)
                holder.Content = screen;
        }
    }
}
