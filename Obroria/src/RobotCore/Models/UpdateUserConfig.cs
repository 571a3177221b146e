/*
 * Request body that wraps a UserConfig object under a userConfig key.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Models
{
    public class UpdateUserConfig
    {
        [JsonProperty("userConfig")]
        public UserConfig UserConfig { get; set; }

        public UpdateUserConfig(UserConfig userConfig)
        {
            UserConfig = userConfig;
        }
    }

    public class UserConfig
    {
        /// <summary>
        /// The first four values are non-nullable, so under Newtonsoft's default settings they are
        /// written even when unset; for example, CleanDuration is sent as 0.
        /// </summary>
        [JsonProperty("returnToDock")]
        public bool ReturnToDock { get; set; }
        [JsonProperty("fanSpeed")]
        public FanSpeedType FanSpeed { get; set; }
        [JsonProperty("cleanMode")]
        public CleanPatternType CleanPattern { get; set; }
        [JsonProperty("cleanDuration")]
        public int CleanDuration { get; set; }
        /// <summary>
        /// These two are omitted from the JSON when null.
        /// </summary>
        [JsonProperty("fluidDispenseRate", NullValueHandling = NullValueHandling.Ignore)]
        public FluidDispenseRateType? FluidDispenseRate { get; set; }
        [JsonProperty("cleanArea", NullValueHandling = NullValueHandling.Ignore)]
        public CleanArea? CleanArea { get; set; }
    }
}
