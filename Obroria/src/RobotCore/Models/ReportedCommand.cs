/*
 * Holds the fan level, power state and display brightness a device reported, as typed values.
 */
namespace Obroria.RobotCore.Models
{
    public class ReportedCommand
    {
        public AirFanPowerLevel FanPowerLevel { get; set; }

        public bool PoweredOn { get; set; }

        public DisplayIntensity DisplayBrightness { get; set; }
    }
}
