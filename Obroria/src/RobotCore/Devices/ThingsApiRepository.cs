/*
 * Wraps the API client so callers get a fallback value instead of an exception: each client call
 * sits in a try block whose catch logs the error and returns false, null or a default object.
 * Updates send a user-config patch with a single field set, and reads map API models to app models
 * through AutoMapper. GetLatestFirmwareVersions calls the private single-thing lookup once per
 * name. GetFirmwareUpdates builds its request from the device's reported versions when they are
 * available, then stamps the lowest-sequence image of each firmware type with the version it
 * upgrades from. Only the injected client and mapper are held between calls.
 */
using AutoMapper;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using StructuredLogging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Devices
{
    /// <summary>
    /// Stateless apart from its two injected dependencies, so calls do not depend on each other's
    /// order.
    /// </summary>
    public class ThingsApiRepository : IThingsApiRepository
    {
        private readonly IMapper _mapper;
        private readonly IObroriaApiClient _obroriaApiClient;

        public ThingsApiRepository(IObroriaApiClient obroriaApiClient, IMapper mapper)
        {
            _mapper = mapper;
            _obroriaApiClient = obroriaApiClient;
        }

        public async Task<bool> UpdateFriendlyName(string thingName, string newName)
        {
            // Only FriendlyName is set on the patch; every other field of the request keeps its
            // default.
            var patch = new DurableUserConfigRequest{ FriendlyName = newName };

            try
            {
                StructuredLogger.Trace($"Attempting to update friendly name for {thingName} to {newName}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty,
                    null);

                // The client's own true or false is passed through unchanged.
                return await _obroriaApiClient.UpdateUserConfig(thingName, patch);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Failed to update friendly name for: {thingName}: {ex}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);
            }

            // Reached only after an exception, so false covers both a rejected update and a failed
            // call.
            return false;
        }

        public async Task<bool> UpdateTimeZone(string thingName, string timezone) 
        {
            // Same pattern as UpdateFriendlyName, but only Timezone is set on the patch.
            var patch = new DurableUserConfigRequest { Timezone = timezone };

            try 
            {
                StructuredLogger.Trace($"Attempting to update timezone for {thingName} to {timezone}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty,
                    null);

                return await _obroriaApiClient.UpdateUserConfig(thingName,patch);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Failed to update time zone for: {thingName}: {ex}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);
            }

            return false;
        }

        public async Task<List<ThingDetails>> GetThingsForUser()
        {
            try
            {
                // If the client returns an empty collection, the result is an empty list, not
                // null.
                var rawThings = await _obroriaApiClient.GetThingsForUser();

                return rawThings
                    .Select(thing => _mapper.Map<ThingDetails>(thing))
                    .ToList();
            }
            catch (Exception ex)
            {

                StructuredLogger.Error($"Failed to get things for user: {ex}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);

                // Null here, unlike the empty list returned when the user simply has no things.
                return null;
            }
        }

        /// <summary>
        /// Looks up one thing's current firmware version, returning null either when the response
        /// is null or when the call throws.
        /// </summary>
        private async Task<string> GetLatestFirmware(string thingName)
        {
            try
            {
                var response = await _obroriaApiClient.GetFirmwareInfo(thingName);
                StructuredLogger.Trace($"Received firmware of {response} for {thingName}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);

                // The ?. turns a null response into a null version instead of throwing.
                return response?.firmwareVersion;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Failed to get firmware for: {thingName}: {ex}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);
            }
            return null;
        }

        /// <summary>
        /// Awaits each thing in turn and keeps only non-empty versions. For example, names A and B
        /// where only A reports "1.2" give {A: "1.2"}. A repeated name just overwrites its own
        /// entry.
        /// </summary>
        public async Task<Dictionary<string, string>> GetLatestFirmwareVersions(IEnumerable<string> thingNames)
        {
            var firmwares = new Dictionary<string, string>();
            foreach (var thingName in thingNames)
            {
                var firmwareVersion = await GetLatestFirmware(thingName);
                if (!string.IsNullOrEmpty(firmwareVersion))
                {
                    firmwares[thingName] = firmwareVersion;
                }
            }
            // An empty result becomes null, so callers must check for null rather than for Count
            // == 0.
            return firmwares.Any()
                ? firmwares
                : null;
        }

        public async Task<List<ThingFirmwareUpdate>> GetFirmwareUpdates(ConnectedDevice device)
        {
            // Created before the try so that a failure anywhere below still returns an empty list
            // instead of null.
            var updates = new List<ThingFirmwareUpdate>();
            try
            {
                // IsCurrentFirmwareAvailable decides the request shape. When it is true, the
                // request carries the reported Wifi, Main, MainUI and language versions plus the
                // SKU; otherwise only the thing name is sent.
                var request = device.IsCurrentFirmwareAvailable()
                    ? new FirmwareUpdatesRequest
                      {
                          Wifi = device.FirmwareWifiVersion,
                          Main = device.FirmwareMainVersion,
                          MainUI = device.FirmwareMainUIVersion,
                          Sku = device.BaseModelNumber,
                          Language = device.LanguageVersion,
                          // If a language version is reported but the durable language is unconfigured,
                          // provide an initial default locale until the user selects one.
                          Locale = !string.IsNullOrWhiteSpace(device.LanguageVersion) &&
                                   string.IsNullOrWhiteSpace(device.DurableUILanguage)
                              ? "en-us"
                              : device.DurableUILanguage,
                      }
                    : new FirmwareUpdatesRequest
                      {
                          ThingName = device.ThingName,
                      };    

                // Any exception from here onward leaves updates as whatever was last assigned to
                // it.
                var response = await _obroriaApiClient.GetFirmwareUpdates(request);

                // A null Updates collection throws inside the try, and the method then returns the
                // empty list.
                updates = response.Updates
                    .Select(update => _mapper.Map<ThingFirmwareUpdate>(update))
                    .ToList();

                // Each of wifi, main, main_ui and language packages are made of two images
                // Since the response will contain all the updates in the form of images, we need to know
                // which image to use for each. Assume lower image is what we are going to from and higher is what we are going to
                var wifi = updates.FindAll(u => u.FirmwareType == FirmwareType.Wifi).OrderBy(u => u.Sequence).FirstOrDefault();
                // Example: wifi images with sequence 1 and 2 give the sequence-1 image FromVersion
                // = request.Wifi, while sequence 2 keeps its mapped value. In the thing-name-only
                // request, request.Wifi is unset, so FromVersion gets that unset value.
                if (wifi != null) wifi.FromVersion = request.Wifi;

                var main = updates.FindAll(u => u.FirmwareType == FirmwareType.Main).OrderBy(u => u.Sequence).FirstOrDefault();
                // Same lowest-sequence rule, applied to the main images.
                if (main != null) main.FromVersion = request.Main;

                var main_ui = updates.FindAll(u => u.FirmwareType == FirmwareType.MainUI).OrderBy(u => u.Sequence).FirstOrDefault();
                // Same rule for the main UI images.
                if (main_ui != null) main_ui.FromVersion = request.MainUI;

                var language = updates.FindAll(u => u.FirmwareType == FirmwareType.Language).OrderBy(u => u.Sequence).FirstOrDefault();
                // Same rule for the language images, using the language version that was sent.
                if (language != null) language.FromVersion = request.Language;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Failed to get firmware update info for: {device.ThingName}: {ex}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);
            }

            return updates;
        }


        public async Task<UsageForConsumable> GetDeviceUsage(string thingName)
        {
            // Created up front, so the caller always gets an object tagged with thingName, even on
            // failure or with no data.
            var usageInfo = new UsageForConsumable(thingName);

            try
            {
                var deviceUsage = await _obroriaApiClient.GetConsumableUsageForThing(thingName);


                // The ?. comparison is false for a null dictionary, so null and empty responses
                // both leave the list empty.
                if (deviceUsage?.Count > 0)
                {
                    foreach (var info in deviceUsage)
                    {
                        // Each dictionary key names the consumable, and its decimal current,
                        // maximum and percent values are converted to double for the item.
                        usageInfo.UsageConsumableList.Add(
                            new UsageConsumableItem(
                                decimal.ToDouble(info.Value.Current),
                                decimal.ToDouble(info.Value.Maximum),
                                decimal.ToDouble(info.Value.Percent),
                                info.Value.Units,
                                info.Key
                                ));
                    }
                }

            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Failed to get device usage info for: {thingName}: {e}",
                    StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown,
                    string.Empty);
            }
            // An exception partway through the loop returns the items added before it.
            return usageInfo;
        }

    }
}
