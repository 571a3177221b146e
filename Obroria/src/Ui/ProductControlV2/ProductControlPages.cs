namespace Obroria.Ui.ProductControlV2
{
    /// <summary>
    /// The pages a product control carousel can hold.
    /// </summary>
    public enum ProductControlPages
    {
        robot,
        airControl,
        airControl280,
        airSchedule,
        airHistory280,
        maintenance,
        history,
        crosswavex7,
        multisurfaceHistory,
        mappingRobot,
        mappingHistory,
        mappingMaintenance,
        mappingSchedule
    }
}
