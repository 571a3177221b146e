/*
 * Response model for the robot token call. It holds the token and thing name, a numeric code, a
 * plain-text message, and a nested data object that carries a typed error code.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetTokenForRobotResponse
    {
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
        [JsonProperty(PropertyName = "thingName")]
        public string ThingName { get; set; }
        [JsonProperty(PropertyName = "code")]
        public int Code { get; set; } = 0;
        [JsonProperty(PropertyName = "message")]
        public string ErrorMessage { get; set; }
        [JsonProperty(PropertyName = "data")]
        public GetTokenForRobotResponseData Data { get; set; }
    }

    public class GetTokenForRobotResponseData
    {
        [JsonProperty(PropertyName ="customErrorCode")]
        public DeviceConnectionToPlatformErrorCode ErrorCode { get; set; }
    }
}
