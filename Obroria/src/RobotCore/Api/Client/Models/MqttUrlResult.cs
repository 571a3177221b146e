/*
 * MQTT connection details: a required signed URL, plus an optional signed token and authorizer
 * name.
 */
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class MqttUrlResult : Record
    {
        /// <summary>
        /// Required.Always makes Newtonsoft throw during deserialization when "signedUrl" is
        /// missing or null.
        /// </summary>
        [JsonProperty(PropertyName = "signedUrl", Required = Required.Always)]
        public string SignedUrl { get; set; }

        [JsonProperty(PropertyName = "signedToken", Required = Required.Default)]
        public string SignedToken { get; set; }

        [JsonProperty(PropertyName = "authorizerName", Required = Required.Default)]
        public string AuthorizerName { get; set; }
    }
}
