/*
 * Names the airControl product-control page with token "notifications_air_title"; the template
 * selector shows it with AirControlTemplate.
 */
using Xamarin.Forms.Internals;

namespace Obroria.Ui.ProductControlV2
{
    public class AirControlPageType : IProductControlPageType
    {
        public string PageNameToken => "notifications_air_title";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.airControl;
        }
    }
}
