using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Obroria.Models;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// How customer care can be reached from a country, by language.
    /// </summary>
    public class SupportedContactLanguageResult : Record
    {
        [JsonProperty("countryIso")]
        public string CountryIso { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Keyed by language code.
        /// </summary>
        [JsonProperty("support")]
        public Dictionary<string, SupportedContactLanguage> Support { get; set; }

        /// <summary>
        /// Until when a cached copy may be used.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset CacheExpiryDate { get; set; }
    }

    public class SupportedContactLanguage : Record
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("languageIso")]
        public string LanguageIso { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("workingHours")]
        public string WorkingHours { get; set; }

        [JsonProperty("ecommerceUrl")]
        public string EcommerceUrl { get; set; }
    }
}
