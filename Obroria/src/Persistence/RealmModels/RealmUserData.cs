/*
 * Realm models that cache user profile data. Every instance gets the same fixed primary key, so at
 * most one record of this type can be stored at a time.
 */
using System;
using System.Collections.Generic;

using Realms;

namespace Obroria.Persistence.RealmModels
{
	public class RealmUserData : RealmObject
	{
        // Primary Key.
        [PrimaryKey]
        public string Key { get; private set; } = "UserDataCacheKey";

        public DateTimeOffset RetrievedAt { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FullName { get; set; }

        public string CountryIso { get; set; }

        public string LanguagePreference { get; set; }

        public bool NewsletterOptIn { get; set; }

        /// <summary>
        /// Getter-only because Realm supplies the list; card preferences are added to it rather
        /// than assigned.
        /// </summary>
        public IList<RealmCardPreference> ProductSummaryCardPreferences { get; }

        public bool ObroriaAutoReplenishmentEnrolled { get; set; }
    }

    public class RealmCardPreference : RealmObject
    {
        public string ProductFamily { get; set; }

        /// <summary>
        /// The sort position is stored per entry, separately from the entry's place in the list.
        /// </summary>
        public int SortOrder { get; set; }

        public bool IsVisible { get; set; }
    }
}
