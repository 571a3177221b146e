/*
 * Persists a shipping address in Realm, keyed by its first address line.
 */
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmShipToAddress : RealmObject
    {
        /// <summary>
        /// Addresses sharing Address1 share one key, so they cannot coexist as separate objects.
        /// </summary>
        [PrimaryKey]
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public string CountryCode { get; set; }

        public string StateCode { get; set; }
    }
}
