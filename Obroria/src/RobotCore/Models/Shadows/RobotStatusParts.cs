using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Models.Shadows
{
    /// <summary>
    /// Charging state and charge of the robot's battery.
    /// </summary>
    public class Battery
    {
        [JsonProperty("isCharging")]
        public bool? IsCharging { get; set; }

        /// <summary>
        /// Percent.
        /// </summary>
        [JsonProperty("level")]
        public int? Level { get; set; }

        /// <summary>
        /// Kept as the robot sent it, a name or a number.
        /// </summary>
        [JsonProperty("state")]
        public JRaw State { get; set; }
    }

    public class Dirtbin
    {
        [JsonProperty("isFull")]
        public bool? IsFull { get; set; }

        [JsonProperty("isPresent")]
        public bool? IsPresent { get; set; }
    }

    public class CleanTank
    {
        [JsonProperty("isFull")]
        public bool? IsFull { get; set; }

        [JsonProperty("isPresent")]
        public bool? IsPresent { get; set; }
    }

    public class Hours
    {
    }

    public class PerfEntry
    {
    }

    /// <summary>
    /// The firmware versions of the robot's parts.
    /// </summary>
    public class RobotVersion
    {
        [JsonProperty("wifi")]
        public RobotComponentVersion WifiFirmwareVersion { get; set; }

        [JsonProperty("main")]
        public RobotComponentVersion MainFirmwareVersion { get; set; }
    }

    public class RobotComponentVersion
    {
        [JsonProperty("app")]
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// The service the robot asks for.
    /// </summary>
    public class Service
    {
        [JsonProperty("filter")]
        public string FilterStatus { get; set; }
    }
}
