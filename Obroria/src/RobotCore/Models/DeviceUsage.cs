using Newtonsoft.Json;
using Obroria.Models;

namespace Obroria.RobotCore.Models
{
    /// <summary>
    /// How much of a consumable's life is used: the amount so far, the amount it lasts, and that as
    /// a percentage.
    /// </summary>
    public class DeviceUsage : Record
    {
        [JsonProperty("current")]
        public decimal Current { get; set; }

        [JsonProperty("maximum")]
        public decimal Maximum { get; set; }

        [JsonProperty("percent")]
        public decimal Percent { get; set; }

        [JsonProperty("units")]
        public string Units { get; set; }
    }
}
