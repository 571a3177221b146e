/*
 * Stores a billing address in Realm, nested in RealmContactProfile.
 */
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmBillToAddress : RealmObject
    {
        /// <summary>
        /// Address1 is the primary key, so Save's update-mode Add replaces any stored address
        /// sharing this first line.
        /// </summary>
        [PrimaryKey]
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string StateCode { get; set; }
    }
}
