/*
 * Sends a robotId and a friendlyName as the body that creates a pairing session.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class CreatePairingSessionPayload
    {
        [JsonProperty("robotId")]
        public string RobotId { get; set; }

        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }
    }
}
