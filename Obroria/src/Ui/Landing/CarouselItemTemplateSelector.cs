using Xamarin.Forms;

namespace Obroria.Ui.Landing
{
    public class CarouselItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ThreeColumnCardTemplate { get; set; }
        public DataTemplate TwoColumnCardTemplate { get; set; }

        /// <summary>
        /// The item must be a DurableDataCarouselItem, or the cast throws. A null item fails when
        /// IsTwoColumnCard is read.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Item is the binded item from our list, container is the control we're trying to tell which layout to use.
            var cardItemToChooseTemplateFor = (DurableDataCarouselItem)item;
            var chosenTemplate = cardItemToChooseTemplateFor.IsTwoColumnCard ? TwoColumnCardTemplate : ThreeColumnCardTemplate;
            return chosenTemplate;
        }
    }
}
