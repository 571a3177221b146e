/*
 * Sends robot changes to the server and mirrors them into the locally stored thing. User config
 * and settings DTOs are mapped to update payloads and sent. Once accepted, the same payloads are
 * mapped onto the stored ConnectedDevice. Schedules are edited in the stored cleanings dictionary,
 * and the whole dictionary is sent. Local updates through UpdateThingLocally happen only after a
 * successful server call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Models;
using StructuredLogging;

namespace Obroria.RobotCore.Devices
{
    public class DeviceUpdater : IDeviceUpdater
    {

        protected readonly IMapper _mapper;
        protected readonly IThingsService _thingsService;
        protected readonly IObroriaApi _obroriaApi;

        public DeviceUpdater(IObroriaApi obroriaApi, IThingsService thingsService, IMapper mapper)
        {
            _thingsService = thingsService;
            _obroriaApi = obroriaApi;
            _mapper = mapper;
        }

        /// <summary>
        /// Passes the update object through unchanged and turns a false result into
        /// DeviceUpdateFailedException. Nothing local is touched.
        /// </summary>
        public async Task UpdateDevice(string thingName, object updates)
        {
            var updated = await _obroriaApi.UpdateRobot(updates, thingName);

            if (!updated)
            {
                throw new DeviceUpdateFailedException();
            }
        }

        public async Task<bool> UpdateUserConfig(UserConfigDto userConfigDto)
        {
            var updateUserConfig = _mapper.Map<UpdateUserConfig>(userConfigDto);
            var isSuccess = await _obroriaApi.UpdateRobot(updateUserConfig, userConfigDto.ThingName);

            if (isSuccess)
            {
                var thing = _thingsService.GetThing(userConfigDto.ThingName);
                // The payload the server accepted is mapped onto the stored thing, so local state
                // matches exactly what was sent.
                thing = _mapper.Map<UpdateUserConfig, ConnectedDevice>(updateUserConfig, thing);
                _thingsService.UpdateThingLocally(thing);
            }

            return isSuccess;
        }

        public async Task<bool> UpdateSettings(SettingsDto settingsDto)
        {
            var updateSettings = _mapper.Map<UpdateSettings>(settingsDto);
            var isSuccess = await _obroriaApi.UpdateRobot(updateSettings, settingsDto.ThingName);

            if (isSuccess)
            {
                var thing = _thingsService.GetThing(settingsDto.ThingName);
                thing = _mapper.Map<UpdateSettings, ConnectedDevice>(updateSettings, thing);
                _thingsService.UpdateThingLocally(thing);
            }

            return isSuccess;
        }

        /// <summary>
        /// An empty scheduleID is replaced by a new GUID with its dashes removed, which is 32 hex
        /// characters. The new ID is not returned, so it exists only as the key in Cleanings.
        /// </summary>
        public async Task<bool> UpdateSchedule(string scheduleID, string thingName, RecurringCleaning cleaning)
        {
            // If no schedule ID exists yet for this schedule, then we need to create new one
            if (string.IsNullOrEmpty(scheduleID))
                scheduleID = Guid.NewGuid().ToString().Replace("-",string.Empty);

            var connectedDevice = _thingsService.GetThing(thingName);

            if (connectedDevice.Cleanings == null)
                connectedDevice.Cleanings = new Dictionary<string, RecurringCleaning>();

            // Adds the schedule under a new key or replaces the existing one, so saving the same
            // ID twice overwrites it and makes no duplicate.
            if (!connectedDevice.Cleanings.ContainsKey(scheduleID))
            {
                connectedDevice.Cleanings.Add(scheduleID, cleaning);
            }
            else
            {
                connectedDevice.Cleanings[scheduleID] = cleaning;
            }

            // The whole cleanings dictionary is sent, nested as settings.cleanings, not just the
            // edited entry.
            var robot = new { settings = new { cleanings = connectedDevice.Cleanings } };

            bool shouldUpdate;
            try
            {
                shouldUpdate = await _obroriaApi.UpdateRobot(robot, thingName);

                if (shouldUpdate)
                {
                    _thingsService.UpdateThingLocally(connectedDevice);
                }
            }
            catch (Exception e)
            {
                // The exception is logged and reported as false, so callers only ever see a
                // boolean.
                StructuredLogger.Error($"Unable to save schedule: {e}");
                shouldUpdate = false;
            }

            return shouldUpdate;
        }

        public async Task<bool> DeleteSchedule(string scheduleID, string thingName)
        {
            // Null or empty IDs return false before any lookup or server call.
            if (string.IsNullOrEmpty(scheduleID) || string.IsNullOrEmpty(thingName))
            {
                return false;
            }

            var connectedDevice = _thingsService.GetThing(thingName);
            var shouldDelete = false;

            try
            {
                shouldDelete = await _obroriaApi.DeleteSchedule(thingName, scheduleID);

                // The schedule leaves the local dictionary only after the server confirms the
                // deletion.
                if (shouldDelete)
                {
                    connectedDevice.Cleanings.Remove(scheduleID);
                    _thingsService.UpdateThingLocally(connectedDevice);
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Unable to delete schedule: {e}");
            }


            return shouldDelete;
        }
    }

    public class DeviceUpdateFailedException : Exception
    {
    }
}
