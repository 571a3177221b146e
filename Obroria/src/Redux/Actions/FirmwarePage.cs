/*
 * Derives from the firmware UpdateFirmwareComplete, so any type check for that base class also
 * matches this page's action.
 */
namespace Obroria.Redux.Actions.FirmwarePage
{
    public class UpdateFirmwareComplete : Firmware.UpdateFirmwareComplete
    {
    }
}
