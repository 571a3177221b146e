using System.Collections.Generic;

using Realms;

namespace Obroria.Persistence.RealmModels
{
	public class RealmUsageForConsumable : RealmObject
	{
        [PrimaryKey]
        public string ThingName { get; set; }

        public IList<RealmUsageConsumableItem> UsageConsumableList { get; }
    }

    public class RealmUsageConsumableItem : RealmObject
    {
        /// <summary>
        /// Name is unique across the whole realm, so items from different devices cannot share a
        /// name.
        /// </summary>
        [PrimaryKey]
        public string Name { get; set; }

        public double Current { get; set; }

        public double Maximum { get; set; }

        public double Percent { get; set; }

        public string Units { get; set; }
    }
}
