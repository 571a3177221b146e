/*
 * Stores and reads thing data in a local cache through ICacheService, keeping each kind of data in
 * its own realm model looked up by thing name. Saving a ConnectedDevice fans out through
 * AutoMapper into four records: device, details, firmware and firmware updates. Remove and
 * RemoveAll clear those same four record types. Alert preferences and consumable usage are saved
 * and read on their own. The batch saves try every item and return false if any one fails.
 */
using System.Linq;
using System.Collections.Generic;
using Obroria.Persistence;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using AutoMapper;

namespace Obroria.RobotCore.Devices
{
    public class ThingsCacheRepository : IThingsCacheRepository
    {
        private ICacheService _cacheService;
        private IMapper _mapper;

        public ThingsCacheRepository(ICacheService cacheService, IMapper mapper)
        {
            _cacheService = cacheService;
            _mapper = mapper;
        }

        public Dictionary<string, ConnectedDevice> GetAll(bool markAsConnecting = true)
        {
            // Reads all RealmThing records as ConnectedDevice models.
            var devices = _cacheService.GetAll<RealmThing, ConnectedDevice>();
            if (devices == null || !devices.Any())
            {
                // Null, not an empty dictionary, when the cache holds no devices.
                return null;
            }
            else
            {
                if (markAsConnecting)
                {
                    // The reset is lazy and runs when ToDictionary enumerates below. Every
                    // returned device then reads as disconnected, unsubscribed from MQTT, in
                    // Connecting mode and with a null ErrorCode. Pass false to get the stored
                    // values unchanged.
                    devices = devices.Select((device) =>
                    {
                        device.IsConnected = false;
                        device.IsSubscribedToMqtt = false;
                        device.OperationMode = OperationStatusType.Connecting;
                        device.ErrorCode = null;

                        return device;

                    });
                }
            }
            // ToDictionary throws if two devices share a ThingName or one has a null ThingName.
            return devices.ToDictionary(d => d.ThingName, d => d);
        }

        public ThingDetails GetThingDetails(string thingName)
        {
            return _cacheService.Get<RealmThingDetails, ThingDetails>(thingName);
        }

        public ThingAlertPreferences GetThingAlertPreferences(string thingName)
        {
            return _cacheService.Get<RealmThingAlertPreferences, ThingAlertPreferences>(thingName);
        }

        public bool Save(ConnectedDevice connectedDevice)
        {
            // Each target starts as a new object, so only the fields the mapper fills come from
            // the device.
            var thingDetails = _mapper.Map<ConnectedDevice, ThingDetails>(connectedDevice, new ThingDetails());
            var thingFirmware = _mapper.Map<ConnectedDevice, ThingFirmware>(connectedDevice, new ThingFirmware());
            var thingFirmwareUpdate =
                _mapper.Map<ConnectedDevice, ThingFirmwareUpdates>(connectedDevice, new ThingFirmwareUpdates());

            // && short-circuits, so once one save returns false the remaining tables are not
            // written for this device.
            return _cacheService.Save<RealmThing, ConnectedDevice>(connectedDevice)
                && _cacheService.Save<RealmThingDetails, ThingDetails>(thingDetails)
                && _cacheService.Save<RealmThingFirmware, ThingFirmware>(thingFirmware)
                && _cacheService.Save<RealmThingFirmwareUpdates, ThingFirmwareUpdates>(thingFirmwareUpdate);
        }

        public bool Save(List<ThingDetails> thingDetails)
        {
            // &= does not short-circuit: every item is saved even after a failure. An empty list
            // returns true.
            var success = true;
            foreach (var details in thingDetails)
            {
                success &= _cacheService.Save<RealmThingDetails, ThingDetails>(details);
            }
            return success;

        }

        public bool Save(ThingAlertPreferences thingAlertPreferences)
        {
            return _cacheService.Save<RealmThingAlertPreferences, ThingAlertPreferences>(thingAlertPreferences);
        }

        public bool Save(UsageForConsumable usageForConsumable)
        {
            return _cacheService.Save<RealmUsageForConsumable, UsageForConsumable>(usageForConsumable);
        }

        public bool Remove(string thingName)
        {
            // Stops at the first failed removal. Alert preferences and consumable usage records
            // are not removed here.
            return _cacheService.Remove<RealmThing>(thingName)
                && _cacheService.Remove<RealmThingDetails>(thingName)
                && _cacheService.Remove<RealmThingFirmware>(thingName)
                && _cacheService.Remove<RealmThingFirmwareUpdates>(thingName);
        }

        public bool RemoveAll()
        {
            // Each result is taken separately so that all four tables are cleared even if an
            // earlier one fails.
            var thingConnectedSuccess = _cacheService.RemoveAll<RealmThing>();
            var thingDetailsuccess = _cacheService.RemoveAll<RealmThingDetails>();
            var thingFirmwareSuccess = _cacheService.RemoveAll<RealmThingFirmware>();
            var thingFirmwareUpdateSuccess = _cacheService.RemoveAll<RealmThingFirmwareUpdates>();

            return thingConnectedSuccess && thingDetailsuccess && thingFirmwareSuccess && thingFirmwareUpdateSuccess;
        }

        public bool SaveLatestFirmwareVersions(Dictionary<string, string> latestFirmwareForThingNames)
        {
            // The projection is lazy; each ThingFirmware is built as the loop below reaches it. An
            // empty dictionary saves nothing and returns true.
            var thingFirmwareUpdates = latestFirmwareForThingNames.Select(kvp => new ThingFirmware
            {
                ThingName = kvp.Key,
                LatestFirmwareVersion = kvp.Value
            });
            bool success = true;
            foreach (var thingFirmwareUpdate in thingFirmwareUpdates)
            {
                success &= _cacheService.Save<RealmThingFirmware, ThingFirmware>(thingFirmwareUpdate);
            }
            return success;
        }

        public string GetLatestFirmwareVersion(string thingName)
        {
            var thingFirmware = _cacheService.Get<RealmThingFirmware, ThingFirmware>(thingName);
            // Null when the thing has no cached firmware record or no stored version.
            return thingFirmware?.LatestFirmwareVersion;
        }

        public bool SaveAvailableFirmwareUpdates(Dictionary<string, List<ThingFirmwareUpdate>> firmwareUpdatesByThingName)
        {
            // Wraps each thing's update list in one record keyed by thing name, to be saved in the
            // loop below.
            var thingFirmwareUpdates = firmwareUpdatesByThingName.Select(kvp => new ThingFirmwareUpdates
            {
                ThingName = kvp.Key,
                FirmwareUpdates = kvp.Value
            });

            bool success = true;
            foreach (var thingFirmwareUpdate in thingFirmwareUpdates)
            {
                success &= _cacheService.Save<RealmThingFirmwareUpdates, ThingFirmwareUpdates>(thingFirmwareUpdate);
            }

            return success;
        }

        public List<ThingFirmwareUpdate> GetAvailableFirmwareUpdates(string thingName)
        {
            var firmwareUpdates = _cacheService.Get<RealmThingFirmwareUpdates, ThingFirmwareUpdates>(thingName);
            // Never null: a missing record or a null list both give an empty list.
            return firmwareUpdates?.FirmwareUpdates ?? new List<ThingFirmwareUpdate>();
        }

        public ConnectedDevice GetConnectedDevice(string thingName)
        {
            return _cacheService.Get<RealmThing, ConnectedDevice>(thingName);
        }


        public UsageForConsumable GetDeviceUsageInfo(string thingName)
        {
            // Returns whatever the cache service gives for an uncached thing, with no fallback
            // here, unlike GetAvailableFirmwareUpdates.
            return _cacheService.Get<RealmUsageForConsumable, UsageForConsumable>(thingName);
        }
    }
}
