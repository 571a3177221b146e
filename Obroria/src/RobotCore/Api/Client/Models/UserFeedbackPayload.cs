using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class UserFeedbackPayload
    {
        [JsonProperty("feedback")]
        public string Feedback { get; set; }

        /// <summary>
        /// Where the debug log uploaded with the feedback is kept.
        /// </summary>
        [JsonProperty("logLink")]
        public string LogLink { get; set; }
    }
}
