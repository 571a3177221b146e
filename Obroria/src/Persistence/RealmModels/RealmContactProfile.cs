using System;
using Realms;

namespace Obroria.Persistence.RealmModels
{
    /// <summary>
    /// Every instance has the same primary key, so Save replaces the single stored profile and Get
    /// finds it with that key.
    /// </summary>
    public class RealmContactProfile : RealmObject
    {
        /// <summary>
        /// A key to associate this cahced value.
        /// It is only one of these cached objects on app.
        /// </summary>
        [PrimaryKey]
        public string Key { get; private set; } = "ContactProfileCacheKey";

        public DateTimeOffset RetrievedAt { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }

        public RealmBillToAddress BillToAddress { get; set; }
        public RealmShipToAddress ShipToAddress { get; set; }

        public string PhoneNumber { get; set; }
        public string Gender { get; set; }
        public long BirthDate { get; set; }
    }
}
