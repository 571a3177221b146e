/*
 * Keeps the app's in-memory view of the user's robots and their live data, fed by messages from an
 * IMessageChannel and by calls to a cloud repository and a cache repository. Each kind of state
 * sits in a BehaviorSubject holding a dictionary keyed by thing name; handlers change that
 * dictionary in place and emit it again, and public methods expose per-thing slices as
 * observables, most of them moved to the main thread scheduler. Device shadow and delta messages
 * are merged with cached thing details and firmware data under one lock before being stored, saved
 * to the cache and emitted. Sync methods reconcile the cached devices with the cloud's list.
 * Update methods change a device locally first and restore the old value if the cloud call fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using AutoMapper;
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Mapping;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Mqtt;
using Obroria.RobotCore.Mqtt.Translators;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.RobotCore.Products;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using Match = Obroria.RobotCore.Mqtt.Translators.MappingTranslators.MappingMessage.Topic;

namespace Obroria.RobotCore.Devices
{
    /// <summary>
    /// Channel handlers run on whatever thread the channel emits on, since nothing moves them
    /// elsewhere; the locks below are the only guard between them, and Dispose ends the
    /// subscriptions.
    /// </summary>
    public class ThingsService : IThingsService, IDisposable
    {
        private readonly IThingsApiRepository _thingsApiRepository;
        private readonly IThingsCacheRepository _thingsCacheRepository;

        private readonly IStringProvider _stringProvider;

        /// <summary>
        /// Subscriptions to the message channel made in the constructor; Dispose releases them,
        /// after which no handler is called.
        /// </summary>
        private IDisposable _thingUpdatesDisposable;
        private IDisposable _thingsDeltaDisposable;
        private IDisposable _aircareTelemetryDisposable;
        private IDisposable _mappingUpdateDisposable;
        private IDisposable _commandResponseDisposable;

        private readonly IMessageChannel _messageChannel;

        private readonly IMapper _mapper;
        /// <summary>
        /// Holds the device list, keyed by thing name. Handlers and update methods usually change
        /// the current dictionary in place and emit that same instance again, so subscribers share
        /// one mutable dictionary. LoadCache, RemoveAllLocalThings and DisconnectAllThings emit a
        /// different instance instead.
        /// </summary>
        private BehaviorSubject<Dictionary<string, ConnectedDevice>>
            _thingsBehaviorSubject;

        private readonly IAppStore _appStore;

        private IMappingService _mappingService;

        /// <summary>
        /// Latest air care telemetry per thing id; each telemetry message replaces the entry for
        /// its thing.
        /// </summary>
        private BehaviorSubject<Dictionary<string, AirCareTelemetry>
            > _aircareTelemetry;
        /// <summary>
        /// Consumable usage per thing name, seeded on first request from the cache or an empty
        /// record and replaced by RefreshDeviceUsage.
        /// </summary>
        private BehaviorSubject<Dictionary<string, UsageForConsumable>
            > _usageForConsumables;

        // <thingName, <mapId, MapId>>
        private BehaviorSubject<
                Dictionary<string, Dictionary<string, MappingMessage>>
            >
            _mappingMessagesBehaviorSubject;
        /// <summary>
        /// Latest command response per thing id; after the first one, later responses are copied
        /// onto the stored instance rather than replacing it.
        /// </summary>
        private BehaviorSubject<
                Dictionary<string, CommandResponse>
            >
            _commandResponseMessagesBehaviorSubject;

        /// <summary>
        /// In-memory alert preferences, written only for preferences flagged ShouldRefreshOnLaunch;
        /// GetThingAlertPreferences lets these win over cached values.
        /// </summary>
        private Dictionary<string, ThingAlertPreferences>
            _alertPreferencesForDevices;
        /// <summary>
        /// A getter, not a field: every read builds a new empty dictionary, so whoever stores or
        /// emits it never shares it with anyone else.
        /// </summary>
        private static Dictionary<string, ConnectedDevice>
            InitialThingsDictionary
            => new Dictionary<string, ConnectedDevice>();

        /// <summary>
        /// A BehaviorSubject replays its current value, so a new subscriber gets the present device
        /// dictionary at once and then each later emission, all delivered on the main thread
        /// scheduler.
        /// </summary>
        public IObservable<Dictionary<string, ConnectedDevice>>
            ThingsDictionaryObservable
            =>
            _thingsBehaviorSubject.ObserveOn(RxApp
                .MainThreadScheduler);

        /// <summary>
        ///     Observable that will dispatch a list of devices
        /// </summary>
        public IObservable<List<ConnectedDevice>> ThingsListObservable
            => ThingsDictionaryObservable
                .Select(ThingsList);

        /// <summary>
        ///     Flag for the update device for one event at a time.
        /// </summary>
        private readonly object _updateDeviceLock = new object();
        /// <summary>
        /// Guards only the write into the telemetry dictionary; the emit after it runs outside the
        /// lock.
        /// </summary>
        private object _aircareTelemetryLock = new object();
        /// <summary>
        /// Held while ProcessMapUpdate changes the nested map dictionaries; the emit runs after the
        /// lock is released.
        /// </summary>
        private object _mappingMessageLock = new object();
        public ThingsService(
            IThingsApiRepository thingsApiRepository,
            IThingsCacheRepository thingsCacheRepository,
            IMapper mapper,
            IAppStore appStore,
            IStringProvider stringProvider,
            IMessageChannel messageChannel,
            IMappingService mappingService,
            IProductService productService
        )
        {
            _stringProvider = stringProvider;

            _messageChannel = messageChannel;

            _thingsApiRepository = thingsApiRepository;
            _thingsCacheRepository = thingsCacheRepository;
            _mapper = mapper;
            _appStore = appStore;
            _mappingService = mappingService;

            _thingsBehaviorSubject = new BehaviorSubject<Dictionary<string, ConnectedDevice>>(InitialThingsDictionary);
            _aircareTelemetry =
                new BehaviorSubject<
                    Dictionary<string, AirCareTelemetry>
                >(new Dictionary<string, AirCareTelemetry>());
            _usageForConsumables =
                new BehaviorSubject<
                        Dictionary<string, UsageForConsumable>
                    >(new
                        Dictionary<string, UsageForConsumable>());
            _mappingMessagesBehaviorSubject =
                new BehaviorSubject<Dictionary<string, Dictionary<string, MappingMessage>>>(
                    new Dictionary<string, Dictionary<string, MappingMessage>>());
            _commandResponseMessagesBehaviorSubject =
                new BehaviorSubject<Dictionary<string, CommandResponse>>
                (new Dictionary<string, CommandResponse>());

            _alertPreferencesForDevices =
                new Dictionary<string, ThingAlertPreferences>();

            // The cache is loaded before the message subscriptions, so deltas arriving right away
            // can find cached devices. LoadCache emits the cached devices on the subject created
            // above.
            LoadCache();

            // A shadow message reads the device and its cached details, merges and stores them under the update lock,
            // so a local update made meanwhile (a schedule just saved) is not overwritten with what was read before it.
            _thingUpdatesDisposable =
                _messageChannel.DeviceUpdatesObservable.Subscribe(updateDeviceMessage =>
                    { lock (_updateDeviceLock) ProcessDeviceUpdate(updateDeviceMessage); });

            // Deltas take the same lock as full shadow updates, so a delta and a shadow merge
            // never run at the same time.
            _thingsDeltaDisposable =
                _messageChannel.DeviceDeltaObservable.Subscribe(deltaMsg =>
                    { lock (_updateDeviceLock) ProcessDeviceDeltaUpdate(deltaMsg); });

            // The telemetry, mapping and command response handlers do not take the device lock;
            // telemetry and mapping use their own locks and command responses use none.
            _aircareTelemetryDisposable =
                _messageChannel.AirCareTelemetryObservable.Subscribe(telemetryMsg =>
                    ProcessAirCareTelemetryUpdate(telemetryMsg));

            _mappingUpdateDisposable =
                _messageChannel.MappingObservable.Subscribe(mappingMsg =>
                    ProcessMapUpdate(mappingMsg));

            _commandResponseDisposable =
                _messageChannel.CommandResponseObservable.Subscribe(commandResponse =>
                    ProcessCommandResponse(commandResponse));
        }

        /// <summary>
        ///     Loads the cache.
        /// </summary>
        public void LoadCache()
        {
            // A null result from the cache becomes an empty dictionary, so the subject holds a
            // dictionary after any load. The cache's instance replaces what was in memory; it is
            // not merged with it.
            Dictionary<string, ConnectedDevice> thingsDict =
                _thingsCacheRepository.GetAll(markAsConnecting: true) ?? InitialThingsDictionary;
            // The cached devices are emitted on the existing subject, so current subscribers receive them.
            _thingsBehaviorSubject.OnNext(thingsDict);

            foreach (KeyValuePair<string, ConnectedDevice> device in thingsDict)
            {
                // Inform rest of app that cached devices have certain product types.
                if (device.Value?.ProductType != null)
                {
                    _messageChannel.RegisterProductType(device.Key, device.Value.ProductType);
                }
            }
        }

        /// <summary>
        ///     This will thread lock process an air care telemetry message.
        /// </summary>
        /// <param name="airCareTelemetryMessage">Air care telemetry message</param>
        private void ProcessAirCareTelemetryUpdate(
            AirCareTelemetryMessage airCareTelemetryMessage)
        {
            try
            {
                // The dictionary is taken from the subject and changed in place. Each message
                // overwrites the earlier entry for its thing id, and the whole dictionary is then
                // emitted again.
                Dictionary<string, AirCareTelemetry>
                    airCareTelemetryDict = _aircareTelemetry.Value;

                lock (_aircareTelemetryLock)
                {
                    airCareTelemetryDict[airCareTelemetryMessage.ThingId] =
                        airCareTelemetryMessage.AirCareTelemetry;
                }

                _aircareTelemetry.OnNext(airCareTelemetryDict);
            }
            catch (Exception ex)
            {
                // Any failure, including a null message, is logged and swallowed, so an exception
                // never reaches the channel and its subscription stays alive.
                StructuredLogger.Error
                (
                    $"Failed to handle aircare telemetry msg for {airCareTelemetryMessage?.ThingId} on topic {airCareTelemetryMessage?.Topic}:{ex}");
            }
        }

        /// <summary>
        ///     This will thread lock process a device update message.
        /// </summary>
        /// <param name="updateDeviceMessage">Update device message</param>
        private void ProcessDeviceUpdate(UpdateDeviceMessage updateDeviceMessage)
        {
            try
            {
                // The payload arrives as an Option; MapConnectedDeviceWithExtras handles both the
                // present and the absent case.
                Option<ConnectedDevice> optional = updateDeviceMessage.Payload;

                ConnectedDevice updatedDevice = MapConnectedDeviceWithExtras(updateDeviceMessage.ThingId, optional);

                // Runs while the subscription holds the device lock. A C# lock is re-entrant, so
                // taking it again inside UpdateDeviceDictionary does not block.
                UpdateDeviceDictionary(updatedDevice);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error(
                    $"Failed to handle updateDeviceMessage for {updateDeviceMessage?.ThingId} on topic {updateDeviceMessage.Topic}: {ex}");
            }
        }

        /// <summary>
        ///     This will process a device update delta
        ///     Delta Updates
        ///     Similar to update message, but will only include the params what are different
        ///     from the 'reported' state. Technically sent for each item separately, but the MqttListener
        ///     instance will collect them as an unordered collection to process as a single output.
        ///     {
        ///     "CleaningMode": "normal",
        ///     "WarningCode": "virtual.wall.error.alert.trapped"
        ///     }
        /// </summary>
        /// <param name="deltaMsg"></param>
        private void ProcessDeviceDeltaUpdate(DeviceDeltaMessage deltaMsg)
        {
            try
            {
                ConnectedDeviceDelta delta = deltaMsg.Delta;

                // A message without a delta is dropped silently, with no log and no emit.
                if (delta == null)
                {
                    return;
                }

                Dictionary<string, ConnectedDevice> thingsDict = _thingsBehaviorSubject.Value;

                // TryGetValue leaves deviceToUpdate null for an unknown thing. Deltas never create
                // a device; they only change one that a shadow update, the cache or a sync already
                // stored.
                thingsDict.TryGetValue(deltaMsg.ThingId, out ConnectedDevice deviceToUpdate);

                if (deviceToUpdate != null)
                {
                    // The mapper writes the delta's fields onto the stored device. The result is
                    // then merged again with cached details, firmware data and error strings
                    // before it is saved and emitted.
                    deviceToUpdate = _mapper.Map(delta, deviceToUpdate);

                    deviceToUpdate = MapConnectedDeviceWithExtras(deltaMsg.ThingId, deviceToUpdate);
                    UpdateDeviceDictionary(deviceToUpdate);
                }
                else
                {
                    StructuredLogger.Error("Received a delta message for thingID " + deltaMsg.ThingId +
                                                  " which doest not exist in the thingsDictionary");
                }
            }
            catch (Exception ex)
            {
                StructuredLogger.Error(
                    $"Failed to handle deltaMsg for {deltaMsg?.ThingId} on topic {deltaMsg.Topic}:{ex}");
            }
        }

        /// <summary>
        /// Merges one area-list message into the stored area list for a map. A first message is
        /// kept whole; after that only the headers and the polygon set named by the topic are
        /// replaced, so other sets survive. For example, a Room message replaces
        /// RoomPolygonsStamped and keeps KeepOutZoneDryPolygonsStamped from an earlier KeepoutDry
        /// message.
        /// </summary>
        private MapAreaListData ProcessMapAreaListDataUpdate(
            MapAreaListData currentAreaListData,
            MapAreaListData newAreaListData,
            Match topic)
        {
            if (currentAreaListData == null)
            {
                return newAreaListData;
            }

            currentAreaListData.ObroriaHeader = newAreaListData.ObroriaHeader;
            currentAreaListData.RosHeader = newAreaListData.RosHeader;

            switch (topic)
            {
                case Match.CleanAreaDry:
                    currentAreaListData.CleanAreaDryPolygonsStamped = newAreaListData.CleanAreaDryPolygonsStamped;
                    break;
                case Match.CleanAreaWet:
                    currentAreaListData.CleanAreaWetPolygonsStamped = newAreaListData.CleanAreaWetPolygonsStamped;
                    break;
                case Match.CleanAreaBoth:
                    currentAreaListData.CleanAreaBothPolygonsStamped = newAreaListData.CleanAreaBothPolygonsStamped;
                    break;
                case Match.KeepoutDry:
                    currentAreaListData.KeepOutZoneDryPolygonsStamped = newAreaListData.KeepOutZoneDryPolygonsStamped;
                    break;
                case Match.KeepoutWet:
                    currentAreaListData.KeepOutZoneWetPolygonsStamped = newAreaListData.KeepOutZoneWetPolygonsStamped;
                    break;
                case Match.KeepoutBoth:
                    currentAreaListData.KeepOutZoneBothPolygonsStamped = newAreaListData.KeepOutZoneBothPolygonsStamped;
                    break;

                case Match.Room:
                    currentAreaListData.RoomPolygonsStamped = newAreaListData.RoomPolygonsStamped;
                    break;
                case Match.VirtualWall:
                    currentAreaListData.VirtualWallPolygonsStamped = newAreaListData.VirtualWallPolygonsStamped;
                    break;
                case Match.CleanSpot:
                    currentAreaListData.CleanSpotPolygonsStamped = newAreaListData.CleanSpotPolygonsStamped;
                    break;
            }

            return currentAreaListData;
        }

        /// <summary>
        /// Keeps one stored MappingMessage per thing and merges each incoming message into it
        /// according to its topic.
        /// </summary>
        private void ProcessMapUpdate(MappingMessage mappingMessage)
        {
            try
            {
                Dictionary<string, Dictionary<string, MappingMessage>> mappingMessageDict = _mappingMessagesBehaviorSubject.Value;

                lock (_mappingMessageLock)
                {
                    string thingName = mappingMessage.ThingId;
                    string mapId = mappingMessage.MapId;

                    // There are three cases. A thing seen for the first time gets a dictionary
                    // holding this message. A new non-empty map id clears the mapping service
                    // poses and replaces every map the thing had, so at most one map is kept per
                    // thing. Any other message updates the stored map with the part named by its
                    // topic.
                    if (!mappingMessageDict.ContainsKey(thingName))
                        mappingMessageDict.Add(thingName, new Dictionary<string, MappingMessage>
                        {
                            {
                                mapId,
                                mappingMessage
                            }
                        });
                    else if (!mappingMessageDict[thingName].ContainsKey(mapId) && !string.IsNullOrEmpty(mapId))
                    {
                        _mappingService.Poses = null;
                        mappingMessageDict[thingName].Clear();
                        mappingMessageDict[thingName]
                            .Add(mapId, mappingMessage);
                    }
                    else
                    {
                        // Each topic replaces only its own section of the stored message. For
                        // example, a RobotLocation message keeps the MapUpdateData from the last
                        // MapUpdate message. A topic not listed leaves the stored message
                        // unchanged but still leads to an emit.
                        switch (mappingMessage.MessageTopic)
                        {
                            case MappingMessage.Topic.MapUpdate:
                                mappingMessageDict[thingName][mapId]
                                    .MapUpdateData = mappingMessage.MapUpdateData;
                                break;
                            case MappingMessage.Topic.DockLocation:
                                mappingMessageDict[thingName][mapId]
                                        .DockLocationData =
                                    mappingMessage.DockLocationData;
                                break;
                            case MappingMessage.Topic.RobotLocation:
                                mappingMessageDict[thingName][mapId]
                                        .RobotLocationData =
                                    mappingMessage.RobotLocationData;

                                break;
                            case MappingMessage.Topic.CleaningPath:
                                mappingMessageDict[thingName][mapId]
                                        .CleaningPathData =
                                    mappingMessage.CleaningPathData;
                                break;
                            case MappingMessage.Topic.CleanAreaDry:
                            case MappingMessage.Topic.CleanAreaWet:
                            case MappingMessage.Topic.CleanAreaBoth:
                            case MappingMessage.Topic.KeepoutDry:
                            case MappingMessage.Topic.KeepoutWet:
                            case MappingMessage.Topic.KeepoutBoth:
                            case MappingMessage.Topic.Room:
                            case MappingMessage.Topic.VirtualWall:
                            case MappingMessage.Topic.CleanSpot:
                                mappingMessageDict[thingName][mapId]
                                    .AreaListData = ProcessMapAreaListDataUpdate(
                                        mappingMessageDict[thingName][mapId]
                                            .AreaListData,
                                        mappingMessage.AreaListData,
                                        mappingMessage.MessageTopic);
                                break;
                        }
                    }
                }

                // The same dictionary instance is emitted again after the lock is released, so
                // subscribers read the nested message objects that were just changed.
                _mappingMessagesBehaviorSubject.OnNext(mappingMessageDict);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error
                (
                    $"Failed to handle mapping data msg for {mappingMessage?.ThingId} on topic {mappingMessage}:{ex}");
            }
        }

        private void ProcessCommandResponse(CommandResponse commandResponse)
        {
            try
            {
                Dictionary<string, CommandResponse> commandResponseMessageDict =
                    _commandResponseMessagesBehaviorSubject.Value;

                string thingName = commandResponse.ThingId;
                // The first response for a thing is stored as given. Later ones copy CommandId,
                // ErrorList and ResponseType onto that stored object, so a subscriber still
                // holding the earlier instance also sees the newest values.
                if (!commandResponseMessageDict.ContainsKey(thingName))
                    commandResponseMessageDict.Add(
                        thingName,
                        commandResponse);
                else
                {
                    commandResponseMessageDict[thingName]
                        .CommandId = commandResponse.CommandId;
                    commandResponseMessageDict[thingName]
                        .ErrorList = commandResponse.ErrorList;
                    commandResponseMessageDict[thingName]
                        .ResponseType = commandResponse.ResponseType;
                }

                _commandResponseMessagesBehaviorSubject.OnNext(commandResponseMessageDict);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error
                (
                    $"Failed to handle command response data msg for {commandResponse?.ThingId} on topic {commandResponse}:{ex}");
            }
        }

        /// <summary>
        /// Builds the device to store from an optional shadow payload plus the cached ThingDetails,
        /// the cached firmware updates and the error code strings.
        /// </summary>
        private ConnectedDevice MapConnectedDeviceWithExtras(string thingName,
            Option<ConnectedDevice> maybeDevice)
        {
            ThingDetails thingDetails = _thingsCacheRepository.GetThingDetails(thingName);

            ConnectedDevice connectedDevice;
            if (!maybeDevice.IsSome)
            {
                // No desired state from the thing. Populate with whatever we have in ThingDetails cache.
                if (thingDetails == null)
                {
                    // Neither the shadow update nor ThingDetails cache. Create placeholder until we can resolve.
                    connectedDevice = new ConnectedDevice
                    {
                        ThingName = thingName,

                        // Shouldn't get stuck with this flag set to true, since it will only be set if we are
                        // unsure of the shadow state. Once we act on the device with some sort of commands, the
                        // shadow state should update accordingly.
                        HasUnrecognizedShadow = true
                    };
                }
                else
                {
                    // The mapper copies the cached details onto a new device that already carries
                    // the thing name and the unrecognized-shadow flag. This branch sets no
                    // firmware or error code fields.
                    connectedDevice = _mapper.Map(thingDetails, new ConnectedDevice
                    {
                        ThingName = thingName,
                        HasUnrecognizedShadow = true
                    });
                }
            }
            else
            {
                // We have a desired state AND potentially a ThingDetails cache to populate values from.
                connectedDevice = maybeDevice.Value;

                if (thingDetails == null)
                {
                    StructuredLogger.Warn("No ThingDetails cache found for " + connectedDevice.ThingName);
                }
                else
                {
                    connectedDevice = _mapper.Map(thingDetails, connectedDevice);
                }

                // Firmware data comes from the cache, which SyncIncomingThingsToLocalThings and
                // RefreshAvailableFirmwareUpdates fill.
                connectedDevice.FirmwareUpdates = _thingsCacheRepository.GetAvailableFirmwareUpdates(connectedDevice.ThingName);

                // Each Latest version is the version of the pending update of that type, or else
                // the installed version. For example, with a Wifi update 2.1 pending and Wifi 2.0
                // installed, LatestFirmwareVersion becomes 2.1; with no Main update,
                // LatestFirmwareMainVersion equals FirmwareMainVersion.
                ThingFirmwareUpdate wifiFirmwareDetails = connectedDevice.FirmwareUpdates.Find(f => f.FirmwareType == FirmwareType.Wifi);
                if (wifiFirmwareDetails != null)
                {
                    connectedDevice.LatestFirmwareVersion = wifiFirmwareDetails.Version;
                }
                else
                {
                    connectedDevice.LatestFirmwareVersion = connectedDevice.FirmwareWifiVersion;
                }

                ThingFirmwareUpdate mainFirmwareDetails = connectedDevice.FirmwareUpdates.Find(f => f.FirmwareType == FirmwareType.Main);
                if (mainFirmwareDetails != null)
                {
                    connectedDevice.LatestFirmwareMainVersion = mainFirmwareDetails.Version;
                }
                else
                {
                    connectedDevice.LatestFirmwareMainVersion = connectedDevice.FirmwareMainVersion;
                }

                ThingFirmwareUpdate mainUIFirmwareDetails = connectedDevice.FirmwareUpdates.Find(f => f.FirmwareType == FirmwareType.MainUI);
                if (mainUIFirmwareDetails != null)
                {
                    connectedDevice.LatestFirmwareMainUIVersion = mainUIFirmwareDetails.Version;
                }
                else
                {
                    connectedDevice.LatestFirmwareMainUIVersion = connectedDevice.FirmwareMainUIVersion;
                }

                // The error code is reset, then set to the first code in ErrorCodeList that has
                // error strings for the device's base model. Codes without strings are skipped,
                // and a null or empty list leaves NoErrorCode. For example, codes [X, Y] where
                // only Y has strings give ErrorCode Y.
                connectedDevice.ErrorCode = DeviceError.NoErrorCode;
                foreach (string code in connectedDevice.ErrorCodeList ?? new List<string>())
                {
                    bool hasErrorCode =
                        _stringProvider.HasErrorCodeStrings(connectedDevice.BaseModelNumber, code);
                    if (hasErrorCode)
                    {
                        connectedDevice.ErrorCode = code;
                        break;
                    }
                }
            }

            return connectedDevice;
        }

        /// <summary>
        ///     Syncs incoming things to local things
        /// </summary>
        /// <param name="thingDetails">Thing details from the cloud</param>
        /// <returns></returns>
        private async Task SyncIncomingThingsToLocalThings(List<ThingDetails> thingDetails)
        {
            // A lazy query, evaluated again for each local device checked below.
            IEnumerable<string> thingNames = thingDetails.Select(t => t.ThingName);

            _thingsCacheRepository.Save(thingDetails);

            List<ConnectedDevice> thingsToRemove = ThingsList()
                .Where(t => !thingNames.Contains(t.ThingName)).ToList();
            if (thingsToRemove.Any())
            {
                thingsToRemove.ForEach(localDevice =>
                {
                    StructuredLogger.Debug(RemoveLocalThing(localDevice.ThingName)
                        ? $"Successfully removed cached thing {localDevice.ThingName}"
                        : $"Failed to remove {localDevice.ThingName} from cache.");
                });
                // After any removal, the device dictionary is reloaded from the cache and replaces
                // the in-memory instance.
                LoadCache();
            }

            var availableFirmwareUpdates = new Dictionary<string, List<ThingFirmwareUpdate>>();
            List<ConnectedDevice> thingList = ThingsList();
            StructuredLogger.Debug("ThingsList: " + JsonExtensions.ToJson(thingList));
            foreach (ConnectedDevice device in thingList)
            {
                if (device.IsCurrentFirmwareAvailable())
                {
                    // Updates are fetched one device at a time, each awaited before the next
                    // starts.
                    List<ThingFirmwareUpdate> updates = await _thingsApiRepository.GetFirmwareUpdates(device);
                    availableFirmwareUpdates.Add(device.ThingName, updates);
                }
            }

            // An empty result is not saved, so any updates cached earlier stay in place.
            if (availableFirmwareUpdates.Count() > 0)
            {
                _thingsCacheRepository.SaveAvailableFirmwareUpdates(availableFirmwareUpdates);
            }
        }

        /// <summary>
        /// Returns true only when the cloud list is available, the thing is not stored locally yet
        /// and the cloud lists it. The new device starts disconnected, with its schedules from the
        /// cloud. In every other case the method returns false without changing anything.
        /// </summary>
        public async Task<bool> AddThingToDeviceCache(string thingName)
        {
            List<ThingDetails> thingDetails = await _thingsApiRepository.GetThingsForUser();
            if (thingDetails != null && !_thingsBehaviorSubject.Value.ContainsKey(thingName))
            {
                ThingDetails details = thingDetails.FirstOrDefault(thing => thing.ThingName == thingName);
                if (details != null)
                {
                    var connectedDevice = new ConnectedDevice
                    {
                        ThingName = thingName,
                        Name = details.FriendlyName,
                        ModelNumber = details.Sku,
                        BaseModelNumber = details.BaseSku,
                        // Saving the device saves its details: without the serial it would wipe the one the cloud gave.
                        SerialNumber = details.SerialNumber,
                        IsConnected = false,
                        OperationMode = OperationStatusType.Connecting,
                        Cleanings = details.Schedules
                    };
                    UpdateDeviceDictionary(connectedDevice);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Synchronies the things and subscribe.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SyncThingsAndSubscribe()
        {
            // Waits for the first value of the network projection; when offline, nothing is
            // fetched.
            bool isConnected = await _appStore.Observe(Projections.IsNetworkConnected).FirstAsync();
            if (!isConnected)
            {
                return false;
            }

            var thingDetails = await this._thingsApiRepository.GetThingsForUser();

            // A null list keeps the devices but marks them all disconnected, and an empty list
            // removes every local device and clears the cache. Both return false, so true means a
            // non-empty list was synced.
            if (thingDetails == null)
            {
                DisconnectAllThings();
                return false;
            }

            if (thingDetails.Count == 0)
            {
                RemoveAllLocalThings();
                return false;
            }

            // If there were some devices that were added remotely but not locally, let's cache them now
            thingDetails.Where(t => !ThingsDictionary().ContainsKey(t.ThingName)).ToList().ForEach(t =>
            {
                // Unlike AddThingToDeviceCache, these devices carry no operation mode and no
                // schedules.
                var connectedDevice = new ConnectedDevice
                {
                    ModelNumber = t.Sku,
                    BaseModelNumber = t.BaseSku,
                    ThingName = t.ThingName,
                    Name = t.FriendlyName,
                    SerialNumber = t.SerialNumber,
                    IsConnected = false,
                };
                // Another sync may have added it (and its shadow) since the list was filtered.
                lock (_updateDeviceLock)
                    if (!ThingsDictionary().ContainsKey(t.ThingName)) UpdateDeviceDictionary(connectedDevice);
            });

            await SyncIncomingThingsToLocalThings(thingDetails);
            return true;
        }

        /// <summary>
        ///     Update device on shadow update message. The device is stored in the dictionary,
        ///     saved to disk/cache and the dictionary is emitted, so the UI will be updated as a result.
        /// </summary>
        /// <param name="device">Connected device that is updated in disk/cache</param>
        /// <returns>If the disk/cache was written to.</returns>
        private bool UpdateDeviceDictionary(ConnectedDevice device)
        {
            bool didChange = false;
            lock (_updateDeviceLock)
            {
                // didChange is set before any work, so the method returns true whenever it returns
                // at all; a failure in Save or OnNext throws instead.
                didChange = true;
                Dictionary<string, ConnectedDevice> thingsDict = _thingsBehaviorSubject.Value;
                // Replaces any entry with the same thing name. Passing in an edited device
                // instance that is already stored just saves it again and emits it again.
                thingsDict[device.ThingName] = device;
                _thingsCacheRepository.Save(device);
                // The product type is registered before the emit (the emit starts the MQTT
                // subscription, whose shadow answer needs it), and only when it is known, so a
                // null type never overwrites an earlier registration.
                // Inform rest of app if product type changed for this device.
                if (device?.ProductType != null)
                {
                    _messageChannel.RegisterProductType(device.ThingName, device.ProductType);
                }
                _thingsBehaviorSubject.OnNext(thingsDict);
            }

            return didChange;
        }

        /// <summary>
        ///     This method will return the things present in the dictionary in sorted form.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public List<ConnectedDevice> ThingsList(
            Dictionary<string, ConnectedDevice> dictionary = null)
        {
            // Sorting is ordinal by thing name, so uppercase letters come before lowercase: "B2"
            // sorts ahead of "a1". The list is new, but its devices are the same instances the
            // dictionary holds.
            if (dictionary == null) dictionary = _thingsBehaviorSubject.Value;

            var thingsList = dictionary.Values.ToList();
            thingsList.Sort((device1, device2) =>
                string.CompareOrdinal(device1.ThingName, device2.ThingName));

            return thingsList;
        }


        /// <summary>
        ///     Removes local thing
        /// </summary>
        /// <param name="thingName"></param>
        /// <returns></returns>
        public bool RemoveLocalThing(string thingName)
        {
            Dictionary<string, ConnectedDevice> thingsDict = _thingsBehaviorSubject.Value;

            // A missing thing is only logged. The dictionary is still emitted and the cache
            // removal still runs, and its result is what the method returns.
            if (!thingsDict.ContainsKey(thingName))
            {
                StructuredLogger.Warn("ThingName: " + thingName + " not found in thingsService. Could not remove");
            }

            thingsDict.Remove(thingName);
            _thingsBehaviorSubject.OnNext(thingsDict);

            return _thingsCacheRepository.Remove(thingName);
        }

        /// <summary>
        ///     Removes all local things
        /// </summary>
        /// <returns></returns>
        public bool RemoveAllLocalThings()
        {
            // A new empty dictionary replaces the current one instead of clearing it, so a
            // subscriber still holding the old instance keeps the old devices.
            _thingsBehaviorSubject.OnNext(InitialThingsDictionary);

            return _thingsCacheRepository.RemoveAll();
        }

        /// <summary>
        ///     Biz Logic.  Provides the dictionary of devices.
        /// </summary>
        /// <returns>The current dictionary of devices, keyed by thing name.</returns>
        public Dictionary<string, ConnectedDevice>
            ThingsDictionary()
        {
            // Returns the live instance the subject holds, not a copy; changes made to it reach
            // subscribers only at the next emit.
            return _thingsBehaviorSubject.Value;
        }

        /// <summary>
        ///     Aircare Telemetry Data Observable
        /// </summary>
        /// <returns>Returns Aircare Telemetry Data, along with thing name, for given thingName.</returns>
        public IObservable<AirCareTelemetry> AircareTelemetryObservable(string thingName)
        {
            // Every telemetry message emits the whole dictionary again. Once this thing has data,
            // the observable yields its latest telemetry on every message for any thing, which can
            // repeat the same value.
            return
                _aircareTelemetry
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(dict => dict.ContainsKey(thingName))
                    .Select(dict => dict[thingName]);
        }

        /// <summary>
        ///     Individual ConnectedDevice Observable
        /// </summary>
        /// <returns>Returns the latest emission of 'thingName' ConnectedDevice, when the state of TD changes</returns>
        public IObservable<ConnectedDevice> ThingObservable(string thingName)
        {
            // Like telemetry, this yields the device again on every dictionary emission for any
            // thing, even when this device is unchanged.
            return
                ThingsDictionaryObservable
                    .Where(dict => dict.ContainsKey(thingName))
                    .Select(dict => dict[thingName]);
        }

        /// <summary>
        ///     Individual mapped ConnectedDevice Observable
        /// </summary>
        /// <returns>Returns the latest emission of 'thingName' ConnectedDevice, when the state of TD changes</returns>
        public IObservable<T> ThingObservable<T>(string thingName)
        {
            // Maps each emission to T with the mapper, giving a new object for every emission.
            return
                ThingsDictionaryObservable
                    .Where(dict => dict.ContainsKey(thingName))
                    .Select(dict => _mapper.Map<T>(dict[thingName]));
        }

        /// <summary>
        ///     Consumable Usage Observable
        /// </summary>
        /// <param name="thingName"></param>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "CognitiveComplexity")]
        public IObservable<UsageForConsumable> ConsumableUsageObservable(string thingName)
        {
            // On the first request for a thing, usage is seeded from the cache, or from an empty
            // record if the cache has none, and emitted so the observable has a value at once.
            Dictionary<string, UsageForConsumable> usageDict = _usageForConsumables.Value;
            if (!usageDict.TryGetValue(thingName, out UsageForConsumable usageInfo))
            {
                UsageForConsumable usage = _thingsCacheRepository.GetDeviceUsageInfo(thingName);
                if (usage == null)
                {
                    usage = new UsageForConsumable(thingName);
                }

                usageDict.Add(thingName, usage);
                _usageForConsumables.OnNext(usageDict);
            }

            // Update usage for thing.
            RefreshDeviceUsage(thingName);

            // RefreshDeviceUsage above is started and not awaited, so this observable first yields
            // the seeded usage and emits again when the refresh stores its result. Unlike the
            // other per-thing observables, it is not moved to the main thread scheduler.
            return
                _usageForConsumables
                    .Where(dict => dict.ContainsKey(thingName))
                    .Select(dict => dict[thingName]);
        }

        public IObservable<Dictionary<string, MappingMessage>> MappingDictionaryObservable(
            string thingName)
        {
            // Yields the thing's stored maps, at most one because ProcessMapUpdate keeps one map
            // per thing, on every mapping emission for any thing.
            return
                _mappingMessagesBehaviorSubject
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(dict => dict.ContainsKey(thingName))
                    .Select(dict => dict[thingName]);
        }

        public IObservable<CommandResponse> CommandResponseObservable(string thingName)
        {
            // Emits the stored response object, which later responses for the thing update in
            // place.
            return
                _commandResponseMessagesBehaviorSubject
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(dict => dict.ContainsKey(thingName))
                    .Select(dict => dict[thingName]);
        }

        public IObservable<MappingMessage> MappingMessageObservable(string thingName,
            string mapID)
        {
            // Emits only while the thing's stored map has this map id. Once a new map id replaces
            // it, nothing more is emitted.
            return
                _mappingMessagesBehaviorSubject
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(dict => dict.ContainsKey(thingName) &&
                                   dict[thingName].ContainsKey(mapID))
                    .Select(dict => dict[thingName][mapID]);
        }

        /// <summary>
        ///     Has Things Async
        /// </summary>
        /// <returns></returns>
        public async Task<bool> HasThings()
        {
            // Asks the cloud on each call; a null list and an empty list both give false.
            var things = await _thingsApiRepository.GetThingsForUser();
            return things != null && things.Count > 0;
        }

        public void Dispose()
        {
            // Ends the five channel subscriptions, so no handler runs after disposal, and disposes
            // the usage subject.
            _thingUpdatesDisposable?.Dispose();
            _thingsDeltaDisposable?.Dispose();
            _aircareTelemetryDisposable?.Dispose();
            _usageForConsumables?.Dispose();
            _mappingUpdateDisposable?.Dispose();
            _commandResponseDisposable?.Dispose();
        }


        /// <summary>
        ///     Gets a thing by thing name.
        /// </summary>
        /// <returns></returns>
        public ConnectedDevice GetThing(string thingName)
        {
            Dictionary<string, ConnectedDevice> thingsDict
                = _thingsBehaviorSubject.Value;
            // Gives null for an unknown thing, otherwise the live instance. Edits to it reach
            // subscribers only after UpdateThingLocally or another emit.
            thingsDict.TryGetValue(thingName, out ConnectedDevice connectedDevice);

            return connectedDevice;
        }

        /// <summary>
        ///     Gets a device's alert preferences
        /// </summary>
        /// <returns></returns>
        public ThingAlertPreferences GetThingAlertPreferences(string thingName)
        {
            ThingAlertPreferences thingAlertPreferences;
            // The in-memory entry, if any, takes priority; cached preferences only fill an empty
            // thing name and alert types that have no value yet. For example, memory {A: on} and
            // cache {A: off, B: on} give {A: on, B: on}. An existing entry is changed in place,
            // and a newly built one is not stored.
            if (!_alertPreferencesForDevices.ContainsKey(thingName))
            {
                thingAlertPreferences = new ThingAlertPreferences();
                thingAlertPreferences.ProductAlertPreferences =
                    new Dictionary<DeviceAlertType, bool>();
            }
            else
            {
                thingAlertPreferences = _alertPreferencesForDevices[thingName];
            }

            ThingAlertPreferences cachedPreferences =
                _thingsCacheRepository.GetThingAlertPreferences(thingName);
            if (cachedPreferences != null)
            {
                thingAlertPreferences.ThingName =
                    string.IsNullOrEmpty(thingAlertPreferences.ThingName)
                        ? cachedPreferences.ThingName
                        : thingAlertPreferences.ThingName;
                foreach (DeviceAlertType productSpecificAlert in cachedPreferences
                    .ProductAlertPreferences.Keys)
                {
                    if (!thingAlertPreferences.ProductAlertPreferences.ContainsKey
                        (productSpecificAlert))
                    {
                        thingAlertPreferences.ProductAlertPreferences[
                            productSpecificAlert] = cachedPreferences.ProductAlertPreferences[
                            productSpecificAlert];
                    }
                }

                if (thingAlertPreferences.ProductAlertPreferences == null)
                {
                    thingAlertPreferences.ProductAlertPreferences =
                        new Dictionary<DeviceAlertType, bool>();
                }
            }

            return thingAlertPreferences;
        }

        /// <summary>
        ///     Saves a device's alert preferences
        /// </summary>
        /// <returns></returns>
        public bool SaveThingAlertPreferences(ThingAlertPreferences thingAlertPreferences)
        {
            // Preferences flagged ShouldRefreshOnLaunch are kept in memory only and report
            // success; all others go to the cache, and its result is returned.
            if (thingAlertPreferences.ShouldRefreshOnLaunch)
            {
                _alertPreferencesForDevices[thingAlertPreferences.ThingName] =
                    thingAlertPreferences;
                return true;
            }

            return _thingsCacheRepository.Save(thingAlertPreferences);
        }

        public void DisconnectAllThings()
        {
            Dictionary<string, ConnectedDevice> thingsDictionary = ThingsDictionary();
            // Each device is changed in place: marked disconnected, not subscribed and asleep. The
            // entries are copied into a new dictionary that replaces the current one, and nothing
            // is written to the cache.
            thingsDictionary = thingsDictionary.Select(kvp =>
            {
                kvp.Value.IsConnected = false;
                kvp.Value.IsSubscribedToMqtt = false;
                kvp.Value.OperationMode = OperationStatusType.Sleep;
                return kvp;
            }).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            _thingsBehaviorSubject.OnNext(thingsDictionary);
        }

        public bool UpdateThingLocally(ConnectedDevice thing)
        {
            // Stores, saves and emits the device through UpdateDeviceDictionary, returning true
            // whenever it returns.
            return UpdateDeviceDictionary(thing);
        }

        /// <summary>
        /// Use this method for removing a map from the devices local display because we do not have
        /// an accompanying update message for removing paths.
        /// WARNING: Removing a map from the thing does not remove it from the ui without an update.
        /// </summary>
        /// <param name="thingName"></param>
        /// <param name="mapId"></param>
        public void RemoveLocalMapPath(string thingName, string mapId)
        {
            Dictionary<string, Dictionary<string, MappingMessage>> mappingMessageDict = _mappingMessagesBehaviorSubject.Value;
            // Unknown thing or map ids are ignored. No emit follows, so subscribers see the
            // cleared path only when a later mapping message emits the dictionary again.
            if (mappingMessageDict.ContainsKey(thingName))
            {
                Dictionary<string, MappingMessage> mapDict = mappingMessageDict[thingName];
                if (mapDict.ContainsKey(mapId))
                {
                    mapDict[mapId].CleaningPathData = null;
                }
            }
        }

        public MappingMessage GetMapForThing(string thingName, string mapId = null)
        {
            // Returns a copy, so callers can change it without touching the stored map. With no
            // map id, or one that is not stored, the thing's first map is returned, which is its
            // only map; an unknown thing gives null.
            MappingMessage map = null;
            if (_mappingMessagesBehaviorSubject.Value.ContainsKey(thingName))
            {
                _mappingMessagesBehaviorSubject.Value.TryGetValue(thingName, out Dictionary<string, MappingMessage> maps);
                if (maps != null)
                {
                    if (mapId != null && maps.ContainsKey(mapId))
                    {
                        map = maps[mapId]?.Copy();
                    }
                    else
                    {
                        // Get the first one
                        string firstMapId = maps.Keys.FirstOrDefault();
                        if (firstMapId != null)
                        {
                            map = maps[firstMapId]?.Copy();
                        }
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// Updates friendly name with new name and reverts back to old name if thing update fails.
        /// </summary>
        /// <param name="thingName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public async Task<bool> UpdateFriendlyName(string thingName, string newName)
        {
            // The local name changes first, so subscribers see it before the cloud answers. If the
            // cloud returns false, the old name is stored and emitted again; for example, renaming
            // Kitchen to Hall and getting false puts Kitchen back. An empty thing name returns
            // false at once, and an unknown thing is still sent to the cloud.
            string oldName = null;
            if (string.IsNullOrEmpty(thingName))
            {
                return false;
            }

            if (ThingsDictionary().TryGetValue(thingName, out ConnectedDevice device))
            {
                oldName = device.Name;
                device.Name = newName;
                UpdateDeviceDictionary(device);
            }

            bool didUpdate = await _thingsApiRepository.UpdateFriendlyName(thingName, newName);

            if (didUpdate)
            {
                return true;
            }
            else
            {
                if (device != null)
                {
                    device.Name = oldName;
                    UpdateDeviceDictionary(device);
                }

                return false;
            }
        }

        /// <summary>
        /// Updates robot timezone with new timezone and reverts back to old timezone if thing update fails.
        /// </summary>
        /// <param name="thingName"></param>
        /// <param name="timezone"></param>
        /// <returns></returns>
        public async Task<bool> UpdateTimeZone(string thingName, string timezone)
        {
            // The old value is restored only if it was non-empty, so a device that had no timezone
            // keeps the new one after a failed cloud call. An unknown thing is still sent to the
            // cloud and nothing is restored.
            string oldTimezone = null;
            if (ThingsDictionary().TryGetValue(thingName, out ConnectedDevice device))
            {
                oldTimezone = device.TimezoneName;
                device.TimezoneName = timezone;
                UpdateDeviceDictionary(device);
            }

            bool didUpdate = await _thingsApiRepository.UpdateTimeZone(thingName, timezone);
            if (didUpdate)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(oldTimezone))
            {
                device.TimezoneName = oldTimezone;
                UpdateDeviceDictionary(device);
            }

            return false;
        }

        /// <summary>
        /// Updates list of available firmware updates with updates from thing.
        /// </summary>
        /// <param name="thingName"></param>
        /// <returns></returns>
        public async Task RefreshAvailableFirmwareUpdates(string thingName)
        {
            // Only a stored device is refreshed; an unknown thing name does nothing.
            if (ThingsDictionary().TryGetValue(thingName, out ConnectedDevice device))
            {
                device.FirmwareUpdates = await _thingsApiRepository.GetFirmwareUpdates(device);
                // Kept where shadow updates read them, and offered as the latest versions now.
                _thingsCacheRepository.SaveAvailableFirmwareUpdates(new Dictionary<string, List<ThingFirmwareUpdate>> { [thingName] = device.FirmwareUpdates });
                // Same fallback as in MapConnectedDeviceWithExtras, for Wifi and Main: the pending
                // update's version, or else the installed one.
                device.LatestFirmwareVersion = device.FirmwareUpdates.Find(f => f.FirmwareType == FirmwareType.Wifi)?.Version ?? device.FirmwareWifiVersion;
                device.LatestFirmwareMainVersion = device.FirmwareUpdates.Find(f => f.FirmwareType == FirmwareType.Main)?.Version ?? device.FirmwareMainVersion;
                UpdateDeviceDictionary(device);
            }
        }

        /// <summary>
        /// Update device consumable usage statistics for order screen, device card U|I, product details S|A|M.
        /// </summary>
        /// <returns></returns>
        public async Task RefreshDeviceUsage(
            string thingName,
            UsageConsumableItem optimisticResponse = null) // Newly pushed consumable item in cloud that has yet to update on D.
        {
            UsageForConsumable USAGE_FOR_CONSUMABLE = null;

            // Merge newly shared consumable data. May be improved to support immutability.
            if (optimisticResponse != null)
            {
                // With an optimistic item and a non-empty cached list, the cached list is copied
                // with the item of the same name swapped for the optimistic one, and the cloud is
                // not asked. For example, cache [Filter, Brush] with an optimistic Brush gives
                // [Filter, new Brush]. If no name matches, the cached items are kept unchanged.
                UsageForConsumable cache = _thingsCacheRepository.GetDeviceUsageInfo(thingName);
                if (cache?.UsageConsumableList?.Any() == true)
                {
                    USAGE_FOR_CONSUMABLE = new UsageForConsumable(thingName)
                    {
                        UsageConsumableList = cache.UsageConsumableList.Select(c =>
                        {
                            if (c.Name == optimisticResponse.Name)
                            {
                                return optimisticResponse;
                            }
                            else return c;
                        }).ToList()
                    };
                }
            }

            // Without an optimistic item, or with no cached list to merge into, usage is fetched
            // from the cloud.
            if (USAGE_FOR_CONSUMABLE == null)
            {
                USAGE_FOR_CONSUMABLE = await _thingsApiRepository.GetDeviceUsage(thingName);
            }

            // The result is saved to the cache, then written into the shared usage dictionary and
            // emitted, which is what ConsumableUsageObservable subscribers receive.
            _thingsCacheRepository.Save(USAGE_FOR_CONSUMABLE);
            Dictionary<string, UsageForConsumable> usageForConsumablesDict = _usageForConsumables.Value;
            usageForConsumablesDict[thingName] = USAGE_FOR_CONSUMABLE;
            _usageForConsumables.OnNext(usageForConsumablesDict);
        }
    }
}
