/*
 * Stores one device's settings, status, firmware details and usage history as a Realm object,
 * keyed by ThingName. Realm persists each public auto-property as a field, while the getter-only
 * lists are collections that Realm owns. The class-level and member-level Preserve attributes keep
 * these members from being stripped by the linker.
 */
using Realms;
using System.Collections.Generic;

namespace Obroria.Persistence.RealmModels
{
    [Preserve(AllMembers = true)]
    public class RealmThing : RealmObject
    {
        /// <summary>
        /// ThingName is the primary key, so each value can exist only once in the realm. It must be
        /// set before the object is added, and it cannot be changed once the object is managed.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        public string ThingName { get; set; }
        /// <summary>
        /// Being nullable, this field can store null as a value separate from 0; the same holds for
        /// VoiceVolumeLevel.
        /// </summary>
        [Preserve] public int? MessageNumber { get; set; }
        [Preserve] public string Name { get; set; }
        [Preserve] public bool IsRegistered { get; set; }
        [Preserve] public string ModelNumber { get; set; }
        [Preserve] public string BaseModelNumber { get; set; }
        [Preserve] public string SerialNumber { get; set; }
        [Preserve] public bool IsConnected { get; set; }
        [Preserve] public bool IsSubscribedToMqtt { get; set; }
        [Preserve] public int OperationMode { get; set; }
        [Preserve] public int FanSpeed { get; set; }
        [Preserve] public int FluidDispenseRate { get; set; }
        [Preserve] public int CleanDuration { get; set; }
        [Preserve] public string CleanTime { get; set; }
        [Preserve] public string NextScheduledClean { get; set; }
        [Preserve] public bool ReturnToDock { get; set; }
        [Preserve] public int CleanPattern { get; set; }
        [Preserve] public int CleanArea { get; set; }
        [Preserve] public int BatteryStatus { get; set; }
        [Preserve] public int BatteryLevel { get; set; }
        [Preserve] public bool IsCharging { get; set; }
        [Preserve] public bool DirtBinPresent { get; set; }
        [Preserve] public bool DirtBinFull { get; set; }
        [Preserve] public int? VoiceVolumeLevel { get; set; }
        [Preserve] public bool CleanTankPresent { get; set; }
        [Preserve] public bool CleanTankFull { get; set; }
        [Preserve] public string ErrorCode { get; set; }
        /// <summary>
        /// This list has no setter because Realm supplies it. Callers change its items inside a
        /// write transaction rather than assigning a new list; the same holds for FirmwareUpdates
        /// and UsageList.
        /// </summary>
        [Preserve] public IList<string> ErrorCodeList { get; }
        [Preserve] public string FirmwareWifiVersion { get; set; }
        [Preserve] public string FirmwareMainVersion { get; set; }
        [Preserve] public string FirmwareMainUIVersion { get; set; }
        [Preserve] public string LanguageVersion { get; set; }
        [Preserve] public string DurableUILanguage { get; set; }
        [Preserve] public IList<RealmThingFirmwareUpdate> FirmwareUpdates { get; }
        [Preserve] public string LatestFirmwareVersion { get; set; }
        [Preserve] public string LatestFirmwareMainVersion { get; set; }
        [Preserve] public string LatestFirmwareMainUIVersion { get; set; }
        [Preserve] public string TimezoneName { get; set; }
        [Preserve] public bool AutoUpdateEnabled { get; set; }
        [Preserve] public IList<RealmDeviceUsage> UsageList { get; }
        /// <summary>
        /// These are single links to other Realm objects and may be null. Changing them on a
        /// managed object needs a write transaction.
        /// </summary>
        [Preserve] public RealmConnectedDeviceState DeviceState { get; set; }
        [Preserve] public RealmConnectedDeviceCommand DeviceCommand { get; set; }
    }
}
