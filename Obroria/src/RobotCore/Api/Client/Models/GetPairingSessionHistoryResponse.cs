/*
 * Defines a pairing session response with a device name and error details, and a payload with a
 * device name and a minimum join time.
 */
using Obroria.Models;
using Obroria.Redux;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class PairingSessionResponse : Record
    {
        [JsonProperty("thingName")]
        public string ThingName { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// erroredAt stays a string rather than a parsed time.
        /// </summary>
        [JsonProperty("erroredAt")]
        public string ErroredAt { get; set; }
    }

    public class PairingSessionPayload : Record
    {
        [JsonProperty("thingName")]
        public string ThingName { get; set; }

        /// <summary>
        /// minJoinedAt is a long number, read without any date conversion.
        /// </summary>
        [JsonProperty("minJoinedAt")]
        public long MinJoinedAt { get; set; }
    }
}
