/*
 * Identifies the airHistory280 page with token "history_label", which other history pages share;
 * the selector picks AirHistory280Template.
 */
using Xamarin.Forms.Internals;

namespace Obroria.Ui.ProductControlV2
{
    public class AirHistory280PageType : IProductControlPageType
    {
        public string PageNameToken => "history_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.airHistory280;
        }
    }
}
