/*
 * Describes how each consumable (filter, brush roll, formula) is presented, and turns a usage
 * reading into the percentage, label text and label color a screen shows. A fixed table of three
 * definitions is looked up by maintenance type through UsageDefinitionFor. The extension overloads
 * then format either a UsageConsumableItem or a DeviceUsage against the chosen definition. All
 * three definitions share the same static range lists, so a change to one of those lists affects
 * every consumable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Internationalization;
using Xamarin.Forms;
using Obroria.Utils;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.Ui.Models;

namespace Obroria.Models
{
    /// <summary>
    /// One entry of the presentation table; ShowAbsoluteValue picks between an amount-with-unit
    /// label and a percent label in the formatting overloads.
    /// </summary>
    public class ConsumableUsageDefinition
    {
        public string TypeName { get; set; }
        /// <summary>
        /// Defaults to an empty array rather than null, so aliases can be enumerated without a null
        /// check; only the brush roll entry sets one.
        /// </summary>
        public string[] TypeNameAliases { get; set; } = new string[0];
        public List<Tuple<decimal, string>> StatusModifierRanges { get; set; }
        public List<Tuple<decimal, Color>> ColorRanges { get; set; }
        public bool ShowAbsoluteValue { get; set; }
        public string Icon { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public CrosswaveMaintenanceType MaintenanceType { get; set; }

        /// <summary>
        /// Thresholds are listed in ascending order of their lower bound, and every entry in
        /// UsageDefinitions holds this same list by reference.
        /// </summary>
        public static readonly List<Tuple<decimal, string>> UsageStatusModifierRanges = new List<Tuple<decimal, string>>
        {
            new Tuple<decimal, string>(0, "low"),
            new Tuple<decimal, string>(15, "quarter"),
            new Tuple<decimal, string>(25, "half"),
            new Tuple<decimal, string>(50, "full")
        };

        /// <summary>
        /// Static initializers run in textual order, so these colors are set before
        /// UsageColorRanges reads them; placed below that list, the tuples would capture default
        /// colors.
        /// </summary>
        private static readonly Color _lowLabelColor = ObroriaColor.Red;
        private static readonly Color _mediumLabelColor = ObroriaColor.WarnYellow;
        private static readonly Color _highLabelColor = ObroriaColor.PaleSkyBlue;
        public static readonly List<Tuple<decimal, Color>> UsageColorRanges = new List<Tuple<decimal, Color>>
        {
            new Tuple<decimal, Color> (0, _lowLabelColor),
            new Tuple<decimal, Color> (15, _mediumLabelColor),
            new Tuple<decimal, Color> (50, _highLabelColor)
        };

        /// <summary>
        /// Each MaintenanceType appears once, so UsageDefinitionFor finds exactly one match for
        /// FILTER, BRUSH and FORMULA.
        /// </summary>
        public static readonly ConsumableUsageDefinition[] UsageDefinitions = new ConsumableUsageDefinition[]
        {
            new ConsumableUsageDefinition
            {
                TypeName = "filter",
                StatusModifierRanges = UsageStatusModifierRanges,
                ColorRanges = UsageColorRanges,
                ShowAbsoluteValue = false,
                Icon = "illustration_crosswave_filter",
                Title = "filter_life",
                Image = "product_filter",
                MaintenanceType = CrosswaveMaintenanceType.FILTER,
            },
            new ConsumableUsageDefinition
            {
                TypeName = "brushroll",
                TypeNameAliases = new [] { "brush", },
                StatusModifierRanges = UsageStatusModifierRanges,
                ColorRanges = UsageColorRanges,
                ShowAbsoluteValue = false,
                Icon = "illustration_crosswave_brush_roll",
                Title = "brush_life",
                Image = "product_brush_roll",
                MaintenanceType = CrosswaveMaintenanceType.BRUSH,
            },
            new ConsumableUsageDefinition
            {
                TypeName = "formula",
                StatusModifierRanges = UsageStatusModifierRanges,
                ColorRanges = UsageColorRanges,
                ShowAbsoluteValue = true,
                Icon = "illustration_crosswave_formula",
                Title = "formula",
                Image = "product_formula",
                MaintenanceType = CrosswaveMaintenanceType.FORMULA,
            }
        };

        public static ConsumableUsageDefinition UsageDefinitionFor(CrosswaveMaintenanceType maintenanceType)
        {
            // Linear search over the three entries; the first match wins.
            var definition = UsageDefinitions.FirstOrDefault(d => d.MaintenanceType == maintenanceType);
            // A maintenance type missing from the table throws instead of returning null, so
            // callers need no null check on the result.
            if (definition == null)
            {
                throw new ArgumentException($"No usage definition for {maintenanceType}", nameof(maintenanceType));
            }
            return definition;
        }
    }

    public static class ConsumableUsageDefinitionEx
    {
        /// <summary>
        /// Overload for a UsageConsumableItem; it differs from the DeviceUsage one only in casting
        /// Percent to decimal.
        /// </summary>
        public static void GetPercentageAndTextAndColor(this ConsumableUsageDefinition usageDefinition, UsageConsumableItem usage, IStringProvider stringProvider, UnitsOfMeasure unitsOfMeasure, out decimal percentage, out string percentageText, out Color percentageTextColor)
        {
            if (usage == null)
            {
                // With no reading the label shows "--", and the color is requested for 100 rather
                // than for the reported 0.
                percentage = 0;
                percentageText = "--";
                percentageTextColor = usageDefinition.GetPercentageLabelColor(100);
            }
            else
            {
                // In metric mode the stored amount goes through GetMetricVolumeUnit with
                // conversion enabled; otherwise it is used as stored.
                decimal usageCurrent =
                    unitsOfMeasure == UnitsOfMeasure.Metric ? Convert.ToDecimal(UnitConversionUtils.GetMetricVolumeUnit((double)usage.Current, true))
                    : (decimal)usage.Current;
                string usageUnits =
                    unitsOfMeasure == UnitsOfMeasure.Metric ? UnitConversionUtils.GetMetricVolumeUnitAbbreviation(false)
                    : unitsOfMeasure == UnitsOfMeasure.Metric && usage.Current == 64 ? UnitConversionUtils.GetMetricVolumeUnitAbbreviation(true)
                    : usage.Units;
                // Looks up a localized abbreviation under the key unit_{units}_abbr, so units "x"
                // give key unit_x_abbr; null or empty units give no suffix.
                var volumeUnitAbbr = string.IsNullOrEmpty(usageUnits) ? "" : stringProvider.GetString($"unit_{usageUnits}_abbr");
                percentage = (decimal)usage.Percent;
                // Formula shows the amount with its abbreviation and no space between them; filter
                // and brush show the percent, so a Percent of 40 gives "40%".
                percentageText = usageDefinition.ShowAbsoluteValue ? $"{usageCurrent}{volumeUnitAbbr}" : $"{percentage}%";
                percentageTextColor = usageDefinition.GetPercentageLabelColor(percentage);
            }
        }

        /// <summary>
        /// Same steps for a DeviceUsage, whose Percent is assigned without a cast.
        /// </summary>
        public static void GetPercentageAndTextAndColor(this ConsumableUsageDefinition usageDefinition, DeviceUsage usage, IStringProvider stringProvider, UnitsOfMeasure unitsOfMeasure, out decimal percentage, out string percentageText, out Color percentageTextColor)
        {
            if (usage == null)
            {
                percentage = 0;
                percentageText = "--";
                percentageTextColor = usageDefinition.GetPercentageLabelColor(100);
            }
            else
            {
                decimal usageCurrent =
                    unitsOfMeasure == UnitsOfMeasure.Metric ? Convert.ToDecimal(UnitConversionUtils.GetMetricVolumeUnit((double)usage.Current, true))
                    : (decimal)usage.Current;
                string usageUnits =
                    unitsOfMeasure == UnitsOfMeasure.Metric ? UnitConversionUtils.GetMetricVolumeUnitAbbreviation(false)
                    : unitsOfMeasure == UnitsOfMeasure.Metric && usage.Current == 64 ? UnitConversionUtils.GetMetricVolumeUnitAbbreviation(true)
                    : usage.Units;
                var volumeUnitAbbr = string.IsNullOrEmpty(usageUnits) ? "" : stringProvider.GetString($"unit_{usageUnits}_abbr");
                percentage = usage.Percent;
                percentageText = usageDefinition.ShowAbsoluteValue ? $"{usageCurrent}{volumeUnitAbbr}" : $"{percentage}%";
                percentageTextColor = usageDefinition.GetPercentageLabelColor(percentage);
            }
        }

    }
}
