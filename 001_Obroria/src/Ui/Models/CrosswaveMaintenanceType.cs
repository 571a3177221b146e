namespace Obroria.Ui.Models
{
    public enum CrosswaveMaintenanceType
    {
        FILTER,
        BRUSH,
        FORMULA,
        FORMULACLEANHISTORY
    }
}
