/*
 * Record subtype carrying the JSON fields languageCode and countryCode.
 */
using Obroria.Models;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Content.Models
{
    public class ContentMetadata : Record
    {
        [Newtonsoft.Json.JsonProperty("languageCode")]
        public string LanguageCode{get;set;}

        [Newtonsoft.Json.JsonProperty("countryCode")]
        public string CountryCode{get;set;}
    }
}
