/*
 * Pairs a firmware file name with its download URL, read from fileName and url.
 */
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class FirmwareFile : Record
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("url")]
        public string FileUrl { get; set; }
    }
}
