/*
 * Maps a user profile JSON payload onto properties, renaming several keys. It also stamps when the
 * object was created.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obroria.Ui.Account
{
    public class UserDataRaw
	{
		[JsonProperty("firstname")]
		public string FirstName { get; set; }

		[JsonProperty("lastname")]
		public string LastName { get; set; }

		[JsonProperty("fullname")]
		public string FullName { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }

		[JsonProperty("country")]
		public string CountryIso { get; set; }

		[JsonProperty("language")]
		public string LanguagePreference { get; set; }

		[JsonProperty("newsLetterOptIn")]
		public bool NewsletterOptIn { get; set; }

		/// <summary>
		/// The JSON key "landingPagePreferences" becomes a string-keyed map of cards, each with its
		/// own order and visibility.
		/// </summary>
		[JsonProperty("landingPagePreferences")]
		public Dictionary<string, ProductSummaryCardRaw> ProductSummaryCards { get; set; }

		[JsonProperty("obroriaAutoReplenishmentEnrolled")]
		public bool ObroriaAutoReplenishmentEnrolled { get; set; }

		/// <summary>
		/// Set once at construction from the UTC clock. It has no JSON mapping, so it records when
		/// this instance was built, not a server value.
		/// </summary>
		public DateTimeOffset RetrievedAt { get; private set; } = DateTimeOffset.UtcNow;
	}
}
