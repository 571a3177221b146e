/*
 * Finds the usage entry that matches a consumable definition, either in a dictionary keyed by
 * usage name or in a list of items with a Name. Both compare case-insensitively against the
 * definition's TypeName and each of its aliases, return the first match in enumeration order, and
 * return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Models;
using Obroria.RobotCore.Models.Things;

namespace Obroria.RobotCore.Models
{
    public static class UsagesDictionaryEx
    {
        public static DeviceUsage GetDeviceUsage(this IDictionary<string, DeviceUsage> deviceUsages,
                                                 ConsumableUsageDefinition usageDefinition)
        {
            if (deviceUsages == null) throw new ArgumentNullException("deviceUsages");

            // No match gives a default pair whose Value is null, so callers get null rather than
            // an exception.
            return deviceUsages.FirstOrDefault(usageNameAndUsage =>
            {
                var usageName = usageNameAndUsage.Key;

                var typeNameMatches = usageName.Equals(usageDefinition.TypeName, StringComparison.OrdinalIgnoreCase);
                // A null alias list compares as null == true, which is false, so only the type
                // name can match.
                var typeAliasMatches = usageDefinition.TypeNameAliases?.Any(@alias => usageName.Equals(@alias, StringComparison.OrdinalIgnoreCase)) == true;

                // The non-short-circuit | evaluates both checks; either one matching selects the
                // entry.
                return typeNameMatches | typeAliasMatches;
            }).Value;
        }
    }

    public static class UsagesListEx
    {
        public static UsageConsumableItem GetDeviceUsage(this IList<UsageConsumableItem> deviceUsages,
                                                         ConsumableUsageDefinition usageDefinition)
        {
            if (deviceUsages == null) throw new ArgumentNullException("deviceUsages");

            // Returns the first matching item in list order, or null if none matches.
            return deviceUsages.FirstOrDefault(usage =>
            {
                // Compares the item's Name the same way the dictionary version compares the key.
                var typeNameMatches = usage.Name.Equals(usageDefinition.TypeName, StringComparison.OrdinalIgnoreCase);
                var typeAliasMatches = usageDefinition.TypeNameAliases?.Any(@alias => usage.Name.Equals(@alias, StringComparison.OrdinalIgnoreCase)) == true;

                return typeNameMatches | typeAliasMatches;
            });
        }
    }
}
