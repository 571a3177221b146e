/*
 * Plain data models: a language's string table as read from JSON, and the culture the app has
 * chosen.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obroria.Internationalization.Models
{
    /// <summary>
    /// One version of a language's strings, keyed by string id.
    /// </summary>
    public class LanguageTranslation
    {
        /// <summary>
        /// The JSON keys are lower case, and these attributes map them onto the properties.
        /// </summary>
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("strings")]
        public Dictionary<string, string> Strings { get; set; }
    }

    /// <summary>
    /// SetCultureForLanguage fills all four members, setting Initialized to true.
    /// </summary>
    public class SelectedCultureInfo
    {
        public string CountryCode { get; set; }
        public string LanguageCode { get; set; }
        public System.Globalization.CultureInfo CultureInfo { get; set; }
        public bool Initialized { get; set; }
    }
}
