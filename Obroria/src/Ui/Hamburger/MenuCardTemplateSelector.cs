/*
 * Chooses which of three card templates, each assigned from XAML, renders a DurableCard, using the
 * card's ProductFamily.
 */
using Obroria.RobotCore.Content.Models;
using Xamarin.Forms;

namespace Obroria.Ui.Hamburger
{
    public class MenuCardTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RobotMenuCardTemplate { get; set; }
        public DataTemplate CrossWaveMenuCardTemplate { get; set; }
        public DataTemplate AirPurifierMenuCardTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The direct cast throws for a non-DurableCard item, while a null item passes and
            // falls back to Robot through the null-conditional below.
            var card = (DurableCard)item;

            var selector = card?.ProductFamily ?? Obroria.RobotCore.Content.Models.ProductFamily.Robot;
            switch (selector)
            {
                case ProductFamily.CrossWave:
                    return CrossWaveMenuCardTemplate;
                case ProductFamily.AirPurifier:
                    return AirPurifierMenuCardTemplate;
                // Robot and any family not listed above use the robot template.
                default:
                    return RobotMenuCardTemplate;
            }
        }
    }
}
