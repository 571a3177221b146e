/*
 * Part of a contract for the local store of things, covering connected devices, details, alert
 * preferences, firmware versions, available updates and consumable usage. Entries are read by
 * thing name, and each write method returns a bool.
 */
using System.Collections.Generic;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;

namespace Obroria.RobotCore.Devices
{
    public partial interface IThingsCacheRepository
    {
        /// <summary>
        /// Returns stored devices keyed by thing name; markAsConnecting defaults to true, so
        /// callers must pass false to avoid that marking.
        /// </summary>
        Dictionary<string, ConnectedDevice> GetAll(bool markAsConnecting = true);

        ThingDetails GetThingDetails(string thingName);
        
        ConnectedDevice GetConnectedDevice(string thingName);

        ThingAlertPreferences GetThingAlertPreferences(string thingName);

        bool Save(ConnectedDevice connectedDevice);

        bool Save(ThingAlertPreferences thingAlertPreferences);

        bool Save(UsageForConsumable usageForConsumable);

        bool Save(List<ThingDetails> thingDetails);

        bool Remove(string thingName);

        bool RemoveAll();
        
        bool SaveLatestFirmwareVersions(Dictionary<string, string> latestFirmwareForThingNames);

        string GetLatestFirmwareVersion(string thingName);

        bool SaveAvailableFirmwareUpdates(Dictionary<string, List<ThingFirmwareUpdate>> firmwareUpdatesByThingName);

        List<ThingFirmwareUpdate> GetAvailableFirmwareUpdates(string thingName);

        UsageForConsumable GetDeviceUsageInfo(string thingName);
    }
}
