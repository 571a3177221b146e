/*
 * Maps a robot info reply into a firmware version, model, serial and a list of errors, each with a
 * numeric id and a description.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class Error
    {
        public int id { get; set; }

        public string desc { get; set; }
    }

    public class GetRobotInfoResponse
    {
        /// <summary>
        /// fwver is read into FirmwareVersion; Error has no attributes and binds by its lower-case
        /// names.
        /// </summary>
        [JsonProperty("fwver")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("serial")]
        public string Serial { get; set; }

        [JsonProperty("error")]
        public List<Error> Errors { get; set; }
    }
}
