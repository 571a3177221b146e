/*
 * Raw JSON shape of a device record, holding its identifiers, its user config and its schedules
 * keyed by string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Models
{
    public class ThingRaw
    {
        [JsonProperty("userConfig")]
        public ThingUserConfig UserConfig { get; set; }

        [JsonProperty("thingName")]
        public string ThingName { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        [JsonProperty("baseSku")]
        public string BaseSku { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// The top-level friendlyName maps here, while ThingUserConfig reads its own friendlyName
        /// from inside userConfig.
        /// </summary>
        [JsonProperty("friendlyName")]
        public string FallbackFriendlyName { get; set; }

        [JsonProperty("schedule")]
        public Dictionary<string, RecurringCleaning> Schedules { get; set; }
    }

    public class ThingUserConfig
    {
        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }

        [JsonProperty("timezoneName")]
        public string TimeZone { get; set; }
    }
}
