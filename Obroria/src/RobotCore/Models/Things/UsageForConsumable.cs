/*
 * Groups the usage items of one product's consumables under its thing name. The list starts empty,
 * not null, with either constructor.
 */
using System.Collections.Generic;
using Obroria.Models;

namespace Obroria.RobotCore.Models.Things
{
    /// <summary>
    /// The use of each of a product's consumables.
    /// </summary>
    public class UsageForConsumable : Record
    {
        public UsageForConsumable()
        {
        }

        public UsageForConsumable(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; set; }

        public List<UsageConsumableItem> UsageConsumableList { get; set; } = new List<UsageConsumableItem>();
    }
}
