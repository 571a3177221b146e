/*
 * Picks the Xamarin.Forms view template for each product-control item from the ProductControlPages
 * value that the item reports. The constructor gives every template property a DataTemplate built
 * from a view type, and the public setters let XAML or code replace any of them afterwards.
 * OnSelectTemplate casts the item to IProductControlPageType, switches on GetPageType and returns
 * the matching property. Items that are not page types, null items and enum values without a case,
 * such as robot, all get AirControlTemplate.
 */
using Xamarin.Forms;

namespace Obroria.Ui.ProductControlV2
{
    public class ProductControlTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each property holds the template returned for one ProductControlPages value, so
        /// replacing a property changes the view shown for that value on later selections.
        /// </summary>
        public DataTemplate AirControl280Template { get; set; }
        public DataTemplate AirHistory280Template { get; set; }
        public DataTemplate AirControlTemplate { get; set; }
        public DataTemplate AirScheduleTemplate { get; set; }
        public DataTemplate MaintenanceTemplate { get; set; }
        public DataTemplate HistoryTemplate { get; set; }
        public DataTemplate MultiSurfaceControlTemplate { get; set; }
        public DataTemplate MappingRobotTemplate { get; set; }
        public DataTemplate MappingHistoryTemplate { get; set; }
        public DataTemplate MappingMaintenanceTemplate { get; set; }
        public DataTemplate MultiSurfaceHistoryTemplate { get; set; }
        /// <summary>
        /// Despite its general name, this template is returned only for mappingSchedule, because
        /// airSchedule has its own AirScheduleTemplate.
        /// </summary>
        public DataTemplate ScheduleTemplate { get; set; }

        /// <summary>
        /// A DataTemplate made from a Type creates a new instance of that view each time its
        /// content is created, so items do not share one view instance.
        /// </summary>
        public ProductControlTemplateSelector()
        {
            AirControl280Template = new DataTemplate(typeof(Views.ProductControlAirCare280View));
            AirHistory280Template = new DataTemplate(typeof(Views.AirCare280HistoryView));
            AirControlTemplate = new DataTemplate(typeof(Views.ProductControlAirCareView));
            AirScheduleTemplate = new DataTemplate(typeof(Scheduling.AirCareProductControlV2ScheduleView));
            MaintenanceTemplate = new DataTemplate(typeof(Views.AirCareMaintenanceView));
            HistoryTemplate = new DataTemplate(typeof(Views.AirCareHistoryView));
            MultiSurfaceControlTemplate = new DataTemplate(typeof(Views.ProductControlCrosswaveX7View));
            MultiSurfaceHistoryTemplate = new DataTemplate(typeof(Products.Crosswave7.MultisurfaceHistoryView));
            MappingRobotTemplate = new DataTemplate(typeof(Products.Mapping.ProductControlMappingRobotView));
            MappingHistoryTemplate = new DataTemplate(typeof(Products.Mapping.MappingHistoryView));
            MappingMaintenanceTemplate = new DataTemplate(typeof(Views.MappingMaintenanceView));
            ScheduleTemplate = new DataTemplate(typeof(Scheduling.ProductControlV2ScheduleView));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The as-cast yields null for a null item or an item of another type instead of
            // throwing, so such items skip the switch and reach the fallback return.
            var pageType = item as IProductControlPageType;
            if (pageType != null)
            {
                ProductControlPages iTemType = pageType.GetPageType();

                // Each case returns at once; a value with no case, for example robot from
                // RobotPageType, leaves the switch and falls through to the default return.
                switch (iTemType)
                {
                    case ProductControlPages.airControl280:
                        return AirControl280Template;
                    case ProductControlPages.airHistory280:
                        return AirHistory280Template;
                    case ProductControlPages.airControl:
                        return AirControlTemplate;
                    case ProductControlPages.airSchedule:
                        return AirScheduleTemplate;
                    case ProductControlPages.maintenance:
                        return MaintenanceTemplate;
                    case ProductControlPages.history:
                        return HistoryTemplate;
                    case ProductControlPages.crosswavex7:
                        return MultiSurfaceControlTemplate;
                    case ProductControlPages.multisurfaceHistory:
                        return MultiSurfaceHistoryTemplate;
                    case ProductControlPages.mappingRobot:
                        return MappingRobotTemplate;
                    case ProductControlPages.mappingHistory:
                        return MappingHistoryTemplate;
                    case ProductControlPages.mappingMaintenance:
                        return MappingMaintenanceTemplate;
                    case ProductControlPages.mappingSchedule:
                        return ScheduleTemplate;
                }
            }

            // This is the default for every unmatched item: the air-control view.
            return AirControlTemplate;
        }
    }
}
