/*
 * Identifies the mappingMaintenance page with the shared token "maintenance_label"; the selector
 * picks MappingMaintenanceTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class MappingMaintenancePageType : IProductControlPageType
    {
        public string PageNameToken => "maintenance_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.mappingMaintenance;
        }
    }
}
