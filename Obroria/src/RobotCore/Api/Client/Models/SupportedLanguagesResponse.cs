/*
 * Carries the cloud's list of supported languages and the one-field body that saves the user's
 * choice, both mapped by Newtonsoft to lowercase JSON names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class SupportedLanguagesResponse
    {
        /// <summary>
        /// Language names such as "en-US".
        /// </summary>
        [JsonProperty("languages")]
        public List<string> Languages { get; set; }
    }

    public class SaveLanguagePreferenceRequest
    {
        public SaveLanguagePreferenceRequest(string language)
        {
            Language = language;
        }

        [JsonProperty("language")]
        public string Language { get; set; }
    }
}
