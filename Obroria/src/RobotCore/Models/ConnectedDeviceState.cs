/*
 * State snapshot with power, brightness and fan level all held as strings.
 */
namespace Obroria.RobotCore.Models
{
    public class ConnectedDeviceState
    {
        public string PoweredOnState { get; set; }
        public string DisplayBrightness { get; set; }
        public string FanPowerLevel { get; set; }
    }
}
