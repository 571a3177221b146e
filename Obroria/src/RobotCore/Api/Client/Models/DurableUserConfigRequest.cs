/*
 * Sends a time zone name and a friendly name as a user config update.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// Null properties are left out of the JSON, so either field can be sent on its own.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class DurableUserConfigRequest
    {
        [JsonProperty("timezoneName")]
        public string Timezone { get; set; }

        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }
    }
}
