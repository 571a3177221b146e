/*
 * Carries a user name, the current password and a new password under the JSON keys username,
 * password and newPassword.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class ChangePasswordRequest
    {
        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }
    }
}
