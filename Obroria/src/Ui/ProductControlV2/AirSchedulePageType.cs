/*
 * Identifies the airSchedule page with token "schedule_label"; the selector gives it
 * AirScheduleTemplate, not ScheduleTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class AirSchedulePageType: IProductControlPageType
    {
        public string PageNameToken => "schedule_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.airSchedule;
        }
    }
}
