/*
 * Holds the skill id plus app and fallback URLs, each property mapped from the JSON name in its
 * attribute.
 */
namespace Obroria.RobotCore.Api.Client.Models
{
    using Obroria.Models;
    using Newtonsoft.Json;

    public class AlexaSkillInfoResult
    {
        [JsonProperty("skillId")]
        public string SkillId { get; set; }

        [JsonProperty("alexaAppUrl")]
        public string AlexaAppUrl { get; set; }

        [JsonProperty("lwaFallbackUrl")]
        public string AlexaFallbackUrl { get; set; }
    }
}
