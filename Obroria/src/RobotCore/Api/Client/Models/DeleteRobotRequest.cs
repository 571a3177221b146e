/*
 * Sends a single flag, deleteHistory, whose value comes from IsFactoryReset.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class DeleteRobotRequest
    {
        [JsonProperty("deleteHistory")]
        public bool IsFactoryReset { get; set; }
    }
}
