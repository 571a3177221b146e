/*
 * Command payload whose three settings are all nullable, so any may be left unset.
 */
namespace Obroria.RobotCore.Models
{
    public class ConnectedDeviceCommand
    {
        public string FanPowerLevel { get; set; }
        public bool? PoweredOnState { get; set; }
        public string DisplayBrightness { get; set; }
    }
}
