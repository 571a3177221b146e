/*
 * Maps a countries response. It holds a status string and an item object, whose Items list holds
 * countries with a name and a code, next to the Count and ScannedCount totals.
 */
using Obroria.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class CountriesResult
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("item")]
        public CountryList CountryList { get; set; }
    }

    public class CountryList
    {
        [JsonProperty("Items")]
        public List<Country> Countries { get; set; }

        [JsonProperty("Count")]
        public long Count { get; set; }

        [JsonProperty("ScannedCount")]
        public long ScannedCount { get; set; }
    }

    public class Country
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key code is read into IsoShortName, so callers read the country code from
        /// there.
        /// </summary>
        [JsonProperty("code")]
        public string IsoShortName { get; set; }
    }
}
