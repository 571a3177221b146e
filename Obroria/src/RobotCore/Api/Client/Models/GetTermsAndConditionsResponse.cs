/*
 * Maps a terms reply into a status and one record holding the terms id, version, country and
 * content text.
 */
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetTermsAndConditionsResponse : Record
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("record")]
        public TermsAndConditionsRecord Record { get; set; }
    }

    public class TermsAndConditionsRecord : Record
    {
        /// <summary>
        /// tandcId is read into Id.
        /// </summary>
        [JsonProperty("tandcId")]
        public string Id { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// The whole terms text arrives as one string.
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
