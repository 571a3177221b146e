/*
 * Identifies the multisurfaceHistory page with the shared token "history_label"; the selector
 * picks MultiSurfaceHistoryTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class MultisurfaceHistoryPageType : IProductControlPageType
    {
        public string PageNameToken => "history_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.multisurfaceHistory;
        }
    }
}
