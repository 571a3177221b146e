/*
 * Reply to the firmware notice; "success" is kept as a string, not a bool.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class NotifyRobotOfFirmwareResponse
    {
        [JsonProperty(PropertyName = "success")]
        public string Success { get; set; }
    }

}
