/*
 * Reads the user id from the JSON key userId into UserId.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class AuthToken
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
