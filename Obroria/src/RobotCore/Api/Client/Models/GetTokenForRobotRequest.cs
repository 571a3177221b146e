/*
 * Request body for the robot token call. Newtonsoft.Json writes each value under the camelCase
 * name in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetTokenForRobotRequest
    {
        [JsonProperty(PropertyName = "macAddress")]
        public string MacAddress { get; set; }
        [JsonProperty(PropertyName = "serialNumber")]
        public string SerialNumber { get; set; }
        [JsonProperty(PropertyName = "sku")]
        public string SKU { get; set; }
    }
}
