/*
 * Names the airControl280 product-control page with token "aircare280_title"; the template
 * selector shows it with AirControl280Template.
 */
using Xamarin.Forms.Internals;

namespace Obroria.Ui.ProductControlV2
{
    public class AirControl280PageType : IProductControlPageType
    {
        public string PageNameToken => "aircare280_title";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.airControl280;
        }
    }
}
