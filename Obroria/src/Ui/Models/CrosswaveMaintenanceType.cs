using System.ComponentModel;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// A consumable of a wet-dry cleaner; its description is the consumable's name in the usage the product reports
    /// and in a reset (the type names of ConsumableUsageDefinition).
    /// </summary>
    public enum CrosswaveMaintenanceType
    {
        [Description("filter")]
        FILTER,
        [Description("brushroll")]
        BRUSH,
        [Description("formula")]
        FORMULA,
        FORMULACLEANHISTORY
    }
}
