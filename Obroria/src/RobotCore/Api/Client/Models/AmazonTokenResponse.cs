/*
 * Holds the access and refresh tokens read from a token response under their snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class AmazonTokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
