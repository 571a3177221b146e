/*
 * Central contract for the user's things, with observable streams of device state, telemetry,
 * usage, maps and command responses per thing name. It also offers async cloud sync, renaming and
 * firmware or usage refreshes, plus synchronous reads and edits of the local copy. Because it
 * extends IDisposable, whoever owns an instance is responsible for disposing it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Mqtt.Translators;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;

namespace Obroria.RobotCore.Devices
{
    public interface IThingsService : IDisposable
    {
        IObservable<List<ConnectedDevice>> ThingsListObservable { get; }

        IObservable<Dictionary<string, ConnectedDevice>> ThingsDictionaryObservable { get; }

        IObservable<ConnectedDevice> ThingObservable(string thingName);

        /// <summary>
        /// Generic overload that returns a thing's stream typed as T instead of ConnectedDevice.
        /// </summary>
        IObservable<T> ThingObservable<T>(string thingName);

        IObservable<AirCareTelemetry> AircareTelemetryObservable(string thingName);

        IObservable<UsageForConsumable> ConsumableUsageObservable(string thingName);

        IObservable<Dictionary<string, MappingMessage>> MappingDictionaryObservable(string thingName);

        IObservable<CommandResponse> CommandResponseObservable(string thingName);

        /// <summary>
        /// Narrows mapping data to one map id for one thing, whereas MappingDictionaryObservable
        /// returns a string-keyed dictionary of messages.
        /// </summary>
        IObservable<MappingMessage> MappingMessageObservable(string thingName, string mapID);

        Task<bool> AddThingToDeviceCache(string thingName);

        Task<bool> SyncThingsAndSubscribe();

        Task<bool> UpdateFriendlyName(string thingName, string newName);

        Task<bool> UpdateTimeZone(string thingName, string newTimeZone);

        Task<bool> HasThings();

        bool SaveThingAlertPreferences(ThingAlertPreferences thingAlertPreferences);

        bool RemoveLocalThing(string thingName);

        bool RemoveAllLocalThings();

        ConnectedDevice GetThing(string thingName);

        ThingAlertPreferences GetThingAlertPreferences(string thingName);

        /// <summary>
        /// The dictionary argument is optional and defaults to null; it has the same key-to-device
        /// shape that ThingsDictionary returns.
        /// </summary>
        List<ConnectedDevice> ThingsList(Dictionary<string, ConnectedDevice> dictionary = null);

        Dictionary<string, ConnectedDevice> ThingsDictionary();

        /// <summary>
        /// mapId is optional and defaults to null.
        /// </summary>
        MappingMessage GetMapForThing(string thingName, string mapId = null);

        void DisconnectAllThings();

        bool UpdateThingLocally(ConnectedDevice thing);

        void RemoveLocalMapPath(string thingName, string mapId);

        /// <summary>
        /// optimisticResponse is optional and defaults to null.
        /// </summary>
        Task RefreshDeviceUsage(string thingName, UsageConsumableItem optimisticResponse = null);

        Task RefreshAvailableFirmwareUpdates(string thingName);
    }
}
