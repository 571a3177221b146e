/*
 * Alert kinds; None is last, so default(DeviceAlertType) is FilterCritical, not None.
 */
namespace Obroria.RobotCore.Content.Models
{
    public enum DeviceAlertType
    {
        FilterCritical,
        FilterLow,
        DirtBinFull,
        None
    }
}
