/*
 * Contract for a pager that can switch paging on or off and be bound to a CarouselViewControl.
 */
using Obroria.Controls;

namespace Obroria.Droid.CustomRenderers
{
    public interface IViewPager
    {
        void SetPagingEnabled(bool enabled);
        void SetElement(CarouselViewControl element);
    }
}
