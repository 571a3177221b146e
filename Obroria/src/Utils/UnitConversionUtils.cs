/*
 * Converts feet, meters and ounces, and formats distances and volumes for history charts. The
 * label methods choose a localization key by unit and by singular or plural, and the value methods
 * turn raw numbers into display text. Both switch to miles or kilometers at the same thresholds.
 * ShouldUseSingularLabel picks the singular only for a value exactly equal to 1.
 */
namespace Obroria.Utils
{
    using System;
    using Obroria.Internationalization;
    using Obroria.ViewModels;
    using static System.Math;

    public static class UnitConversionUtils
    {
        public static readonly double NumberOfFeetInAMeter = 3.2808;
        public static readonly double NumberOfFeetInAMile = 5280;
        public static readonly double NumberOfMetersInAKilometer = 1000;
        /// <summary>
        /// Milliliters per US fluid ounce; every metric volume method takes its input volume in
        /// ounces.
        /// </summary>
        public static readonly double MillilitersInAnOunce = 29.5735;

        public static double ConvertFeetToMeters(double distanceFeet) => distanceFeet / NumberOfFeetInAMeter;

        public static double ConvertFeetToMiles(double distanceFeet) => distanceFeet / NumberOfFeetInAMile;

        public static double ConvertMetersToKilometers(double distanceMeters) => distanceMeters / NumberOfMetersInAKilometer;

        public static double ConvertOuncesToMilliliters(double ounces) => ounces * MillilitersInAnOunce;

        public static string GetShortenedMetricDistanceUnitsLabel(IStringProvider stringProvider, double distanceMeters)
        {
            string meterUnitsLabel     = "history_chart_distance_units_meters";
            string meterUnitLabel      = "history_chart_distance_units_meter";
            string kilometerUnitsLabel = "history_chart_distance_units_kilometers";

            // At 1000 m or more this returns the plural kilometers key with no singular check,
            // unlike the lifetime variant below.
            if (distanceMeters >= NumberOfMetersInAKilometer)
            {
                return stringProvider.GetString(kilometerUnitsLabel);
            }

            // Math.Round defaults to round-half-to-even: 0.6 m becomes 1 and picks the singular
            // key, while 1.5 m becomes 2 and 0.5 m becomes 0, both plural.
            var roundedDistanceMeters = Round(distanceMeters, 0);

            return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceMeters)
                ? meterUnitLabel
                : meterUnitsLabel);
        }

        public static string GetShortenedImperialDistanceUnitsLabel(IStringProvider stringProvider, double distanceFeet)
        {
            string feetUnitsLabel = "history_chart_distance_units_feet";
            string footUnitLabel  = "history_chart_distance_units_foot";

            string mileUnitLabel  = "history_chart_distance_units_mile";
            string milesUnitLabel = "history_chart_distance_units_miles";

            if (distanceFeet >= NumberOfFeetInAMile)
            {
                var distanceMiles        = ConvertFeetToMiles(distanceFeet);
                // Example: 5500 ft is about 1.04 miles, rounded to 1.0, so the singular mile key
                // is chosen; 6000 ft gives 1.1 and the plural key.
                var roundedDistanceMiles = Round(distanceMiles, 1);

                return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceMiles)
                    ? mileUnitLabel
                    : milesUnitLabel);
            }

            var roundedDistanceFeet = Round(distanceFeet, 0);

            return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceFeet)
                ? footUnitLabel
                : feetUnitsLabel);
        }

        public static string GetMetricDistanceUnitsLabel(IStringProvider stringProvider, double distanceMeters)
        {
            string meterUnitLabel      = "history_chart_lifetime_distance_units_meter";
            string meterUnitsLabel     = "history_chart_lifetime_distance_units_meters";
            string kilometerUnitLabels = "history_chart_lifetime_distance_units_kilometer";
            string kilometerUnitsLabel = "history_chart_lifetime_distance_units_kilometers";

            if (distanceMeters >= NumberOfMetersInAKilometer)
            {
                var distanceKilometers        = ConvertMetersToKilometers(distanceMeters);
                // Example: 1040 m gives 1.04 km, rounded to 1.0 and the singular kilometer key;
                // 1500 m gives 1.5 and the plural key.
                var roundedDistanceKilometers = Round(distanceKilometers, 1);
                return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceKilometers)
                    ? kilometerUnitLabels
                    : kilometerUnitsLabel);
            }
            else
            {
                var roundedDistanceMeters = Round(distanceMeters, 0);
                return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceMeters)
                    ? meterUnitLabel
                    : meterUnitsLabel);
            }
        }

        /// <summary>
        /// Same thresholds and rounding as the shortened imperial label, but with the lifetime key
        /// set.
        /// </summary>
        public static string GetImperialDistanceUnitsLabel(IStringProvider stringProvider, double distanceFeet)
        {
            string footUnitLabel  = "history_chart_lifetime_distance_units_foot";
            string feetUnitsLabel = "history_chart_lifetime_distance_units_feet";
            string mileUnitLabel  = "history_chart_lifetime_distance_units_mile";
            string milesUnitLabel = "history_chart_lifetime_distance_units_miles";

            if (distanceFeet >= NumberOfFeetInAMile)
            {
                var distanceMiles        = ConvertFeetToMiles(distanceFeet);
                var roundedDistanceMiles = Round(distanceMiles, 1);

                return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceMiles)
                    ? mileUnitLabel
                    : milesUnitLabel);
            }
            else
            {
                var roundedDistanceFeet = Round(distanceFeet, 0);

                return stringProvider.GetString(ShouldUseSingularLabel(roundedDistanceFeet)
                    ? footUnitLabel
                    : feetUnitsLabel);
            }
        }

        public static string GetImperialDistance(double distanceFeet)
        {
            // 1 (mile = 5280 feet)
            // 2 (meter = 39.37 inches)
            if (distanceFeet.Equals(0))
            {
                // Exactly zero maps to the empty label text rather than "0".
                return ProductControlHistoryViewModel.EmptyLabelText;
            }

            if (distanceFeet >= NumberOfFeetInAMile)
            {
                double roundedDistance = ConvertFeetToMiles(distanceFeet);

                // A whole number of miles stays unrounded, e.g. 10560 ft gives 2; otherwise one
                // decimal is kept, e.g. 6000 ft gives 1.136, rounded to 1.1.
                roundedDistance = (distanceFeet % NumberOfFeetInAMile).Equals(0) ? roundedDistance : Round(roundedDistance, 1);

                // The text comes from double.ToString with the current culture, so the decimal
                // separator follows the device's locale.
                return !(roundedDistance.Equals(0) && roundedDistance.Equals(0))
                    ? roundedDistance.ToString()
                    : ProductControlHistoryViewModel.EmptyLabelText;
            }

            // do not display a "0" label in the chart
            var rounded = Round(distanceFeet, 0);

            // For example, 0.4 ft rounds to 0 and returns the empty label, while 0.6 ft shows 1.
            return !(rounded.Equals(0) && rounded.Equals(0))
                ? rounded.ToString()
                : ProductControlHistoryViewModel.EmptyLabelText;
        }

        public static string GetMetricDistance(double distanceMeters)
        {
            if (distanceMeters.Equals(0))
            {
                return ProductControlHistoryViewModel.EmptyLabelText;
            }

            if (distanceMeters >= NumberOfMetersInAKilometer)
            {
                double roundedDistance = ConvertMetersToKilometers(distanceMeters);

                // Same rule as for miles: 2000 m gives 2, and 1234 m gives 1.234, rounded to 1.2.
                roundedDistance = (distanceMeters % NumberOfMetersInAKilometer).Equals(0)
                    ? roundedDistance
                    : Round(roundedDistance, 1);

                return !(roundedDistance.Equals(0) && roundedDistance.Equals(0))
                    ? roundedDistance.ToString()
                    : ProductControlHistoryViewModel.EmptyLabelText;
            }

            string roundedMeters = Round(distanceMeters, 0)
                .ToString();

            // Here the zero test compares the formatted text: 0.3 m rounds to 0, formats as "0"
            // and returns the empty label.
            return roundedMeters.Equals("0")
                ? ProductControlHistoryViewModel.EmptyLabelText
                : roundedMeters;
        }

        public static string GetImperialVolumeUnitLabel(IStringProvider stringProvider, double volume, bool round = false)
        {
            // The abbreviation is appended with no space; round uses whole-number half-to-even
            // rounding.
            return (round ? Round(volume) : volume).ToString() + stringProvider.GetString("unit_ounces_abbr");
        }

        public static string GetMetricVolumeUnitLabel(IStringProvider stringProvider, double volume, bool round = false, bool liters = false)
        {
            // Liters are truncated to two decimals, not rounded: 64 oz is 1892.704 ml or 1.892704
            // L, times 100 is 189.27, truncated to 189, giving 1.89.
            volume = liters ? Truncate(ConvertOuncesToMilliliters(volume) / 1000 * 100) / 100 : ConvertOuncesToMilliliters(volume);
            if (liters)
            {
                // The round flag is ignored on the liter path.
                return volume.ToString() + stringProvider.GetString("unit_liter_abbr");
            }

            return (round ? Round(volume) : volume).ToString() + stringProvider.GetString("unit_milliliter_abbr");
        }

        /// <summary>
        /// Returns fixed unit words, not strings looked up through a string provider.
        /// </summary>
        public static string GetMetricVolumeUnitAbbreviation(bool liters = false)
        {
            if (liters)
            {
                return "liter";
            }

            return "milliliter";
        }

        public static double GetMetricVolumeUnit(double volume, bool round = false)
        {
            // Input is in ounces; e.g. 10 oz gives 295.735 ml, or 296 when round is set.
            volume = ConvertOuncesToMilliliters(volume);
            return round ? Round(volume) : volume;
        }

        /// <summary>
        /// Only a value exactly equal to 1 returns true, so callers round first; an unrounded 1.04
        /// would count as plural.
        /// </summary>
        public static bool ShouldUseSingularLabel(double value) => value.Equals(1) || value.Equals(1.0);
    }
}
