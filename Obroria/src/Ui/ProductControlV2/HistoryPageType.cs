/*
 * Identifies the history page with token "history_label"; the template selector shows it with
 * HistoryTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class HistoryPageType : IProductControlPageType
    {
        public string PageNameToken => "history_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.history;
        }
    }
}
