using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Mqtt.Translators
{
    /// <summary>
    /// The robot's answer to a command, on {stage}/{thing}/mapcontrol/resp.
    /// </summary>
    public class CommandResponseDto
    {
        [JsonProperty("commandId")]
        public int CommandId { get; set; }

        [JsonProperty("errors")]
        public List<string> Errors { get; set; }
    }
}
