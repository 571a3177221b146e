/*
 * Describes the newest app release the service reports: whether the update is forced, whether the
 * caller is already current, and where to get the release along with its notes.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class LatestAppVersion
    {
        [JsonProperty(PropertyName ="forceUpdate")]
        public bool ForceUpdate { get; set; }

        [JsonProperty(PropertyName = "isLatestVersion")]
        public bool IsLatestVersion { get; set; }

        [JsonProperty(PropertyName = "latestVersion")]
        public string LatestVersion { get; set; }

        [JsonProperty(PropertyName = "platform")]
        public string Platform { get; set; }

        /// <summary>
        /// Read from "releaseURL", although the property is named AppURL.
        /// </summary>
        [JsonProperty(PropertyName = "releaseURL")]
        public string AppURL { get; set; }

        [JsonProperty(PropertyName = "releaseNotes")]
        public string ReleaseNotes { get; set; }
    }
}
