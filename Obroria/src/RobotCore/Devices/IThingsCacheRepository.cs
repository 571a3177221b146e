/*
 * Declares the local cache operations for things. Whole devices, details, alert preferences,
 * consumable usage and firmware data are each saved and read by thing name. Firmware data covers
 * the latest versions and the available updates. Save and remove methods report success as a bool.
 */
using System.Collections.Generic;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;


namespace Obroria.RobotCore.Devices
{
    public partial interface IThingsCacheRepository
    {

        /// <summary>
        /// In ThingsCacheRepository this returns null when nothing is cached. With markAsConnecting
        /// true, each device comes back disconnected, in Connecting mode and with no error code.
        /// </summary>
        Dictionary<string, ConnectedDevice> GetAll(bool markAsConnecting = true);

        ThingDetails GetThingDetails(string thingName);

        ThingAlertPreferences GetThingAlertPreferences(string thingName);

        bool Save(ConnectedDevice connectedDevice);

        bool Save(List<ThingDetails> thingDetails);

        bool Save(ThingAlertPreferences thingAlertPreferences);

        bool Save(UsageForConsumable usageForConsumable);

        bool Remove(string thingName);

        bool RemoveAll();

        bool SaveLatestFirmwareVersions(Dictionary<string, string> latestFirmwareForThingNames);

        string GetLatestFirmwareVersion(string thingName);

        bool SaveAvailableFirmwareUpdates(Dictionary<string, List<ThingFirmwareUpdate>> firmwareUpdatesByThingName);

        List<ThingFirmwareUpdate> GetAvailableFirmwareUpdates(string thingName);



        ConnectedDevice GetConnectedDevice(string thingName);

        UsageForConsumable GetDeviceUsageInfo(string thingName);
    }
}
