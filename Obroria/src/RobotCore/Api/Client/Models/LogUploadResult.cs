/*
 * Log upload response; it adds one member, S3Link, read from "s3Link".
 */
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class LogUploadResult : Record
    {
        [JsonProperty(PropertyName = "s3Link")]
        public string S3Link { get; set; }
    }
}
