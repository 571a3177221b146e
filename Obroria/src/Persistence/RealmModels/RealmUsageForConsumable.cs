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
        /// Not a primary key: each device's UsageConsumableList holds its own items, so two devices
        /// with a consumable of the same name do not share one.
        /// </summary>
        public string Name { get; set; }

        public double Current { get; set; }

        public double Maximum { get; set; }

        public double Percent { get; set; }

        public string Units { get; set; }
    }
}
