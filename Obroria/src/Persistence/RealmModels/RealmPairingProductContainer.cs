/*
 * Keeps available pairing products in one Realm object; every instance defaults to the same
 * primary key, so at most one exists.
 */
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmPairingProductContainer : RealmObject
    {
        [PrimaryKey]
        public string Key { get; private set; } = "PairingProductsCacheKey";

        public string ProductsAvailableJson { get; set; }
    }
}
