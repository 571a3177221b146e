/*
 * Identifies the maintenance page with token "maintenance_label"; the template selector shows it
 * with MaintenanceTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class MaintenancePageType : IProductControlPageType
    {
        public string PageNameToken => "maintenance_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.maintenance;
        }
    }
}
