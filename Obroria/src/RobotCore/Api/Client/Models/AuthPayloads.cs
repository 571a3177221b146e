/*
 * Request bodies for the auth calls, written by Newtonsoft.Json under the names the attributes
 * give. LogInPayload and LogOutPayload hold no fields of their own; only their nested classes are
 * serialized.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class LogInPayload
    {
        public class User
        {
            [JsonProperty("username")]
            public string Username { get; set; }

            [JsonProperty("password")]
            public string Password { get; set; }
        }
    }

    public class LogOutPayload
    {
        public class Root
        {
            [JsonProperty("accessToken")]
            public string AccessToken { get; set; }

            [JsonProperty("refreshToken")]
            public string RefreshToken { get; set; }
        }
    }

    public class RefreshAccessTokenPayload
    {
        [JsonProperty("refreshToken")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gives the JSON body itself, refresh token included.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
