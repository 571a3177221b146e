using System;
using System.Collections.Generic;
using Obroria.Models;

namespace Obroria.RobotCore.Models.Things
{
    /// <summary>
    /// A product as the user's account lists it.
    /// </summary>
    public class ThingDetails : Record
    {
        public string ThingName { get; set; }
        public string FriendlyName { get; set; }
        public string TimeZone { get; set; }
        public string Sku { get; set; }
        public string BaseSku { get; set; }
        public string SerialNumber { get; set; }
        public Dictionary<string, RecurringCleaning> Schedules { get; set; }
    }

    /// <summary>
    /// One firmware update a product can take; updates are installed in Sequence order.
    /// </summary>
    public class ThingFirmwareUpdate : Record
    {
        public int Sequence { get; set; }
        public FirmwareType FirmwareType { get; set; }
        public string Language { get; set; }
        public string Version { get; set; }
        public string FromVersion { get; set; }
    }

    public class ThingFirmwareUpdates : Record
    {
        public string ThingName { get; set; }
        public List<ThingFirmwareUpdate> FirmwareUpdates { get; set; } = new List<ThingFirmwareUpdate>();
    }

    /// <summary>
    /// The latest firmware versions known for a product.
    /// </summary>
    public class ThingFirmware : Record
    {
        public string ThingName { get; set; }
        public string LatestFirmwareVersion { get; set; }
        public string LatestFirmwareMainVersion { get; set; }
        public string LatestFirmwareMainUIVersion { get; set; }
    }

    /// <summary>
    /// How far a cloud firmware update of a product has got.
    /// </summary>
    public class ThingFirmwareOtaStatus : Record
    {
        /// <summary>
        /// When the update job last changed, in seconds (or milliseconds) since the Unix epoch.
        /// </summary>
        public long Date { get; set; }
        public string JobId { get; set; }
        public string Progress { get; set; }
        public string Status { get; set; }
        public OtaPhaseType Phase { get; set; }
        public int PercentComplete { get; set; }

        public TimeSpan GetElapsedTime()
        {
            var changedAt = Date > 100000000000 ? DateTimeOffset.FromUnixTimeMilliseconds(Date) : DateTimeOffset.FromUnixTimeSeconds(Date);
            return DateTimeOffset.UtcNow - changedAt;
        }
    }

    /// <summary>
    /// The use of one consumable: amounts in its Units, Percent of its life used.
    /// </summary>
    public class UsageConsumableItem : Record
    {
        public UsageConsumableItem()
        {
        }

        public UsageConsumableItem(double current, double maximum, double percent, string units, string name)
        {
            Current = current;
            Maximum = maximum;
            Percent = percent;
            Units = units;
            Name = name;
        }

        public string Name { get; set; }
        public double Current { get; set; }
        public double Maximum { get; set; }
        public double Percent { get; set; }
        public string Units { get; set; }
    }
}
