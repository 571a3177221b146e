/*
 * Maps the service's "enrolled" flag onto SkillHasBeenActivated.
 */
namespace Obroria.RobotCore.Api.Client.Models
{
    using Obroria.Models;
    using Newtonsoft.Json;

    public class AlexaSkillStatusResult
    {
        [JsonProperty("enrolled")]
        public bool SkillHasBeenActivated { get; set; }
    }
}
