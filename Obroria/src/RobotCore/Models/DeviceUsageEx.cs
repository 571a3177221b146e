/*
 * Extension helpers that classify consumable usage: a fixed low threshold for a usage record, and
 * lookups that map a percentage to a label colour or status modifier. Both lookups sort the
 * definition's ranges by start, highest first, and return the first range whose start the
 * percentage reaches.
 */
using System;
using System.Linq;
using Obroria.Constants;
using Obroria.Extensions;
using Obroria.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Products;
using StructuredLogging;
using Xamarin.Forms;

namespace Obroria.RobotCore.Models
{
    public static class DeviceUsageEx
    {
        public static bool IsLow(this DeviceUsage usage)
        {
            // using an hard-coded value for now

            if (usage == null) throw new ArgumentNullException("usage");
            // Low means 15 percent or less: 15 is low, 15.1 is not.
            return usage.Percent <= 15M;
        }
    }

    public static class UsageDefinitionEx
    {
        public static Color GetPercentageLabelColor(this ConsumableUsageDefinition usageDefinition, decimal percent)
        {
            if (usageDefinition == null) throw new ArgumentNullException("usageDefinition");

            // Sorting by start descending makes the first hit the tightest range: with starts 50,
            // 20 and 0, a percent of 30 skips 50 and returns the colour for 20.
            var sortedRanges = usageDefinition.ColorRanges.OrderByDescending(r => r.Item1).ToArray();
            foreach (var rangeAndColor in sortedRanges)
            {
                var rangeStart = rangeAndColor.Item1;
                var color = rangeAndColor.Item2;
                if (percent >= rangeStart) return color;
            }

            // A percent below every start gets the entry with the smallest start, the last in
            // descending order.
            return sortedRanges.LastOrDefault().Item2;
        }

        public static string GetPercentageStatusModifier(this ConsumableUsageDefinition usageDefinition, decimal percent)
        {
            if (usageDefinition == null) throw new ArgumentNullException("usageDefinition");

            // Same highest-start-first matching as the colour lookup, applied to the status
            // modifier ranges.
            var sortedRanges = usageDefinition.StatusModifierRanges.OrderByDescending(r => r.Item1).ToArray();
            foreach (var rangeAndColor in sortedRanges)
            {
                var rangeStart = rangeAndColor.Item1;
                var statusModifier = rangeAndColor.Item2;
                if (percent >= rangeStart) return statusModifier;
            }

            return sortedRanges.LastOrDefault().Item2;
        }
    }
}
