/*
 * Caches contact support per country in Realm: each country, keyed by ISO code, owns a list of
 * per-language contact entries and an expiry date.
 */
using System;
using System.Collections.Generic;
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmSupportedContactLanguageInformation : RealmObject
    {
        [PrimaryKey]
        public string CountryIso { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// Get-only because Realm supplies this list; entries are added to it rather than assigned.
        /// </summary>
        public IList<RealmSupportedContactLanguage> Support { get; }

        public DateTimeOffset CacheExpiryDate { get; set; }
    }

    /// <summary>
    /// Has no primary key, so identical entries can be stored more than once.
    /// </summary>
    public class RealmSupportedContactLanguage : RealmObject
    {
        public string Language { get; set; }

        public string EcommerceUrl { get; set; }

        public string WorkingHours { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string LanguageIso { get; set; }
    }
}
