/*
 * Caches product details in Realm, one object per SKU, with an expiry date and each section held
 * as a string.
 */
using System;
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmGetProductDetailsResponse : RealmObject
    {
        /// <summary>
        /// Storing a second object with an existing SKU collides on this key.
        /// </summary>
        [PrimaryKey]
        public string Sku { get; set; }

        public DateTimeOffset CacheExpiryDate { get; set; }

        public string ProductContent { get; set; }

        public string Consumables { get; set; }

        public string Product { get; set; }

        public string Criteria { get; set; }

        public string ObroriaAutoReplenishment { get; set; }
    }
}
