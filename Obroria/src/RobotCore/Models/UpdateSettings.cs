/*
 * Request body that wraps a Settings object under a settings key.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Models
{
    public class UpdateSettings
    {
        [JsonProperty("settings")]
        public Settings Settings { get; set; }

        public UpdateSettings(Settings settings)
        {
            Settings = settings;
        }
    }

    public class Settings
    {
        /// <summary>
        /// Null fluidDispenseRate and cleanArea are left out of the JSON. A null fanSpeed or volume
        /// has no such setting and follows the serializer's null handling.
        /// </summary>
        [JsonProperty("fluidDispenseRate", NullValueHandling = NullValueHandling.Ignore)]
        public FluidDispenseRateType? FluidDispenseRate { get; set; }
        [JsonProperty("fanSpeed")]
        public FanSpeedType? FanSpeed { get; set; }
        [JsonProperty("volume")]
        public int? Volume { get; set; }
        [JsonProperty("cleanArea", NullValueHandling = NullValueHandling.Ignore)]
        public CleanArea? CleanArea { get; set; }
    }
}
