using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internationalization;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// The signed-in user's account data, as the app keeps it.
    /// </summary>
    public class UserData
    {
        public DateTimeOffset RetrievedAt { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FullName { get; set; }

        public string Email { get; set; }

        public string CountryIso { get; set; }

        public SupportedLanguage LanguagePreference { get; set; }

        public bool NewsletterOptIn { get; set; }

        public Dictionary<ProductFamily, CardPreference> ProductSummaryCardPreferences { get; set; } = DefaultProductSummaryCardPreferences();

        public bool ObroriaAutoReplenishmentEnrolled { get; set; }

        /// <summary>
        /// Every product family's card shows, in the order the families are declared.
        /// </summary>
        public static Dictionary<ProductFamily, CardPreference> DefaultProductSummaryCardPreferences() =>
            Enum.GetValues(typeof(ProductFamily)).Cast<ProductFamily>()
                .Select((family, index) => (family, index))
                .ToDictionary(x => x.family, x => new CardPreference(x.index, true));
    }
}
