/*
 * JSON shape of a robot's full state document: config, record, user config, status, jobs and
 * consumable usage keyed by name. Robot and ConnectedDevice both carry a MessageNumber; here it is
 * read from the "stateIndex" key.
 */
using System.Collections.Generic;
using Obroria.Models;
using Obroria.RobotCore.Models.Things;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Models
{
    public class Robot : Record
    {
        /// <summary>
        /// The service sends this as "stateIndex"; nullable so a missing index is not read as zero.
        /// </summary>
        [JsonProperty("stateIndex")]
        public int? MessageNumber { get; set; }

        [JsonProperty("robotConfig")]
        public RobotConfig RobotConfig { get; set; }

        [JsonProperty("robotRecord")]
        public RobotRecord RobotRecord { get; set; }

        [JsonProperty("userConfig")]
        public RawUserConfig UserConfig { get; set; }

        [JsonProperty("status")]
        public Status Status { get; set; }

        [JsonProperty("jobs")]
        public List<RawJob> Jobs { get; set; }

        /// <summary>
        /// Keyed by consumable name; UsagesDictionaryEx.GetDeviceUsage looks entries up by type
        /// name or alias.
        /// </summary>
        [JsonProperty("usage")]
        public Dictionary<string, DeviceUsage> Usage { get; set; }

        /// <summary>
        /// Excluded from JSON both ways, so it is only set in code and never sent or read with the
        /// state.
        /// </summary>
        [JsonIgnore]
        public Command Command { get; set; }
    }

    public class RobotConfig
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("timezoneName")]
        public string TimezoneName { get; set; }

        /// <summary>
        /// Nullable so a document that omits the setting stays distinct from false.
        /// </summary>
        [JsonProperty("autoUpdateEnabled")]
        public bool? AutoUpdateEnabled { get; set; }
    }

    public class Version
    {
        [JsonProperty("wifiModuleFirmwareVersion")]
        public string WifiModuleFirmwareVersion { get; set; }

        [JsonProperty("robotFirmwareVersion")]
        public string RobotFirmwareVersion { get; set; }
    }

    public class RobotRecord
    {
        /// <summary>
        /// Nullable, so an absent flag stays distinct from unregistered.
        /// </summary>
        [JsonProperty("isRegistered")]
        public bool? IsRegistered { get; set; }

        [JsonProperty("modelNumber")]
        public string ModelNumber { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("version")]
        public Version Version { get; set; }
    }
}
