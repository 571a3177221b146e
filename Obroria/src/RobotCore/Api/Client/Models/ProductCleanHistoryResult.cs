/*
 * History models per device: daily values, sensor series and keyed measurements, wrapped in
 * ProductCleanHistoryResult. DeviceHistoryListCompare decides whether two device lists are equal
 * by matching entries on ThingName, in any order.
 */
using Obroria.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class Day: Record
    {
        [JsonProperty(PropertyName = "date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Nullable so that a day with no reading stays null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public double? Value { get; set; }
    }

    public class Sensors
    {
        /// <summary>
        /// These are public fields, not properties; the JsonProperty attributes still bind them.
        /// </summary>
        [JsonProperty(PropertyName ="pm")]
        public List<SensorData> PmSensorData;

        [JsonProperty(PropertyName = "fanModes")]
        public List<SensorData> FanSpeedSensorData;

        [JsonProperty(PropertyName = "voc")]
        public List<SensorData> VocSensorData;
    }

    public class SensorData
    {
        [JsonProperty(PropertyName = "utc")]
        public DateTime EventTime;

        /// <summary>
        /// Nullable so that an entry without "pmLevel" leaves it null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "pmLevel")]
        public int? PmLevel;

        [JsonProperty(PropertyName = "vocLevel")]
        public int? VocLevel;

        /// <summary>
        /// Read from "fanMode" as text, not as an enum.
        /// </summary>
        [JsonProperty(PropertyName = "fanMode")]
        public string FanSpeed;
    }

    public class DeviceHistory: Record
    {
        [JsonProperty(PropertyName = "thingName")]
        public string ThingName { get; set; }
        /// <summary>
        /// Private write-only alias: a "serial" member is stored into ThingName, so payloads using
        /// either name fill the same property. If both appear, the one read later wins.
        /// </summary>
        [JsonProperty(PropertyName = "serial")]
        private string ThingNameOld { set { ThingName = value; } } // Deprecated, but legacy products returned by the API still have "serial" vs "thingName"
        [JsonProperty(PropertyName = "baseSku")]
        public string BaseSku { get; set; }
        [JsonProperty(PropertyName = "days")]
        public List<Day> Days { get; set; }
        [JsonProperty(PropertyName = "sensors")]
        public Sensors SensorsData { get; set; }
        [JsonProperty(PropertyName = "measurements")]
        public Measurement[] Measurements { get; set; }
    }

    /// <summary>
    /// Two lists are equal when they have the same count and each ThingName in one maps to an
    /// Equals-equal entry in the other; order does not matter. Any exception returns false, for
    /// example a null list, a duplicate or null ThingName in ToDictionary, or a name missing from
    /// y.
    /// </summary>
    internal class DeviceHistoryListCompare : IEqualityComparer<List<DeviceHistory>>
    {
        public bool Equals(List<DeviceHistory> x, List<DeviceHistory> y)
        {
            try
            {
                if (x.Count != y.Count) return false;

                var xDict = x.ToDictionary(deviceHistory => deviceHistory.ThingName,
                    deviceHistory => deviceHistory);

                var yDict = y.ToDictionary(deviceHistory => deviceHistory.ThingName,
                    deviceHistory => deviceHistory);

                // Example: x = [A, B] and y = [B, A] with matching entries gives true; y = [A, C]
                // throws KeyNotFoundException on B and returns false.
                return x.All(history =>
                {
                    var firstList = xDict[history.ThingName];
                    var secondList = yDict[history.ThingName];
                    // DeviceHistory declares no Equals of its own, so this uses the one it
                    // inherits through Record.
                    return firstList.Equals(secondList);
                });
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Hashes by count only, which is cheap and consistent with Equals because equal lists
        /// always share a count; null hashes to 0.
        /// </summary>
        public int GetHashCode(List<DeviceHistory> obj)
        {
            return obj?.Count ?? 0;
        }
    }

    public class Measurement: Record
    {
        /// <summary>
        /// The key is read into the MeasurementType enum.
        /// </summary>
        [JsonProperty(PropertyName = "key")]
        public MeasurementType Key { get; set;  }
        [JsonProperty(PropertyName = "value")]
        public double? Value { get; set; }
    }

    public class ProductCleanHistoryResult: Record
    {
        [JsonProperty(PropertyName = "devices")]
        public List<DeviceHistory> DevicesList { get; set; }
    }

    /// <summary>
    /// Unlike DeviceHistory, this reads the thing name only from "serial".
    /// </summary>
    public class DeviceCleanHistoryResult : Record
    {
        [JsonProperty(PropertyName = "serial")]
        public string ThingName { get; set; }

        [JsonProperty(PropertyName = "days")]
        public List<Day> Days { get; set; }
    }
}
