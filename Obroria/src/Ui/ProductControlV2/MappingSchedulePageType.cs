/*
 * Identifies the mappingSchedule page with token "schedule_label"; the template selector shows it
 * with ScheduleTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class MappingSchedulePageType: IProductControlPageType
    {
        public string PageNameToken => "schedule_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.mappingSchedule;
        }
    }
}
