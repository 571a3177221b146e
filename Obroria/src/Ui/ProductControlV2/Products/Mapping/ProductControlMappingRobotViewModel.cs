/*
 * Drives a robot's map control page. It subscribes to the device, mapping and command-response
 * streams for one thing name, turns them into bindable map, status, icon and banner properties,
 * and sends map-control and operation requests. Every map request goes through RequestMappingData,
 * which stores a new control id in _currentMapControlId. StartPolling stays idle while that id is
 * non-negative, and the id returns to -1 when the matching MapControlResponse arrives, on
 * disconnect, or on ResetPage. One-shot timers of 10 s (map-control answer) and 20 s (zone data)
 * call ResetPage when nothing arrives, and a 3 s interval replays areas, dock and path after the
 * map size changes. The work of MapObservable, CurrentDeviceObservable and the other exposed
 * streams lives in Do callbacks, so it runs only while something subscribes to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.MessageBanners;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.ProductControl.Mapping;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.RobotCore.Products;
using Obroria.Ui.Alerts;
using Obroria.Ui.Modals;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;
using MappingMessage =
    Obroria.RobotCore.Mqtt.Translators.MappingTranslators.MappingMessage;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    /// <summary>
    /// Owns the timers and Rx subscriptions it creates; Dispose releases the zone, map-control and
    /// major-update subscriptions, but not the mapping refresh interval, which callers subscribe to
    /// themselves.
    /// </summary>
    public class ProductControlMappingRobotViewModel : ReactiveObject, IDisposable
    {
        /// <summary>
        /// 2.5 minutes is 150 s between the periodic location, path and coordinate re-requests in
        /// GetMappingRateObservable.
        /// </summary>
        public static readonly TimeSpan MAPPING_REFRESH_INTERVAL = TimeSpan.FromMinutes(2.5);

        /// <summary>
        /// System.Timers.Timer intervals are in milliseconds, so a shown message banner is
        /// dispatched hidden about 2 s after it first appears.
        /// </summary>
        private const int MESSAGE_BANNER_DURATION = 2000;
        /// <summary>
        /// 3600 ms, so for about 3.6 s after a locate tap further taps are ignored and the status
        /// keeps the locating text.
        /// </summary>
        private const int LOCATE_ROBOT_DURATION = 3600;

        /// <summary>
        /// Passed as updateRate with SendRobotCoord while polling during cleaning, giving a 1 s
        /// report interval.
        /// </summary>
        private const int ROBOT_LOCATION_UPDATE_RATE_WHILE_CLEANING_SECONDS = 1;
        /// <summary>
        /// Update rate for SendPath polling; StartPolling passes a literal 2 that matches this
        /// value.
        /// </summary>
        private const int PATH_UPDATE_RATE_WHILE_CLEANING_SECONDS = 2;
        /// <summary>
        /// Tick period of MajorMapUpdateTimer; a size change waits at most this long before
        /// MajorMapUpdate runs.
        /// </summary>
        private const int MAJOR_MAP_UPDATE_THROTTLE_RATE_SECONDS = 3;

        private readonly IThingsService _thingsService;
        private readonly IProductService _productService;
        private readonly IProductController _productController;
        private readonly IStringProvider _stringProvider;
        private readonly IAppStore _store;
        private readonly IMappingDeviceUpdater _mappingDeviceUpdater;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IRandomGenerator _randomGenerator;
        private readonly IModalPresenter _modalPresenter;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// One-second throttle gating UpdateOperationMode, so rapid taps on control, dock or locate
        /// send at most one request while it is closed.
        /// </summary>
        private Throttle _throttleOperationMode;

        /// <summary>
        /// Starts as SpinWave2; once a device arrives it becomes the device's model type, or
        /// SpinWave when the device reports no product type.
        /// </summary>
        private ModelType _currentModelType = ModelType.SpinWave2;
        private readonly IStringNameForModelType _stringNameForModelType;

        /// <summary>
        /// Key of the first entry in the latest mapping dictionary; null until a map arrives, and
        /// sent with every map-control request.
        /// </summary>
        private string _mapId;

        /// <summary>
        /// Time of the last map-control request or response; MapObservable only asks for missing
        /// path poses when no id is outstanding or this is over 5 s old.
        /// </summary>
        private DateTime _currentMapControlTime;
        /// <summary>
        /// Alert preferences cached by UpdateBanner; DismissBannerCommand sets the dismissed flag
        /// here and saves it.
        /// </summary>
        private ThingAlertPreferences _alertPreferences;
        /// <summary>
        /// Alert type behind the current warning banner, None when no warning is shown;
        /// DismissBannerCommand marks this type as seen.
        /// </summary>
        private DeviceAlertType _currentAlertType;

        private MapUpdateData _mapUpdateData;
        private MapLocationData _dockLocationData;
        private ImageSource _robotImageSrc;
        private bool _wetModeIconVisible;
        private string _wetDryModeDisplay;
        private MapLocationData _robotLocationData;
        private MapCleaningPathData _cleaningPathData;
        private MapAreaListData _areaListData;
        private ConnectedDevice _currentConnectedDevice;
        private ImageSource _robotBatteryIcon;
        private bool _isInCleaningSession;
        private bool _isRobotRunning;
        private string _robotStatus;
        private string _robotControlIcon = "button_ready";
        /// <summary>
        /// Starts as a non-null, hidden banner because ControlButtonsCanExecuteObservable reads
        /// IsVisible from it as soon as it is subscribed.
        /// </summary>
        private MessageBannerData _errorAlertBanner = new MessageBannerData();
        private MessageBannerData _messageBanner = new MessageBannerData();
        private bool _hasMap;
        private bool _isRobotChiming;
        private string _offlineDescription;
        private string _offlineTitle;
        private bool _helpButtonVisible;

        /// <summary>
        /// Sends a Ping and shows the locating status, at most once per locate-timer period.
        /// </summary>
        public ReactiveCommand<Unit, Unit> LocateRobotCommand;
        public ReactiveCommand<Unit, Unit> RobotControlCommand;

        public ReactiveCommand<Unit, Unit> RobotDockCommand;

        public ReactiveCommand<Unit, Unit> CleaningOptionsCommand;

        public ReactiveCommand<Unit, Unit> DismissBannerCommand;

        public ReactiveCommand<Unit, Unit> ErrorAlertTappedCommand;

        /// <summary>
        /// Mapping dictionaries keyed by map id; subscribing drives all map property updates and
        /// gap-filling path requests.
        /// </summary>
        public IObservable<Dictionary<string, MappingMessage>>
            MapObservable { get; }

        /// <summary>
        /// Command responses for this thing; a MapControlResponse whose id matches the outstanding
        /// request clears it and starts the zone-data wait.
        /// </summary>
        public
            IObservable<CommandResponse>
            MapControlResponseObservable { get; }

        /// <summary>
        /// Device updates; each item refreshes status, icons, banners, wet or dry display and may
        /// restart polling.
        /// </summary>
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }

        public IObservable<MessageBannerData> MessageBannerVisibleObservable { get; }

        /// <summary>
        /// Emits only when connection state flips and restarts polling on reconnect while not
        /// cleaning; it subscribes to CurrentDeviceObservable again, so the device Do body also
        /// runs for this subscription.
        /// </summary>
        public IObservable<bool> IsDeviceConnectedObservable { get; }

        public IObservable<long> MappingUpdateRateRefresher { get; set; }

        /// <summary>
        /// Set by MapObservable when the map height or width changes, read and cleared by the 3 s
        /// MajorMapUpdateTimer tick.
        /// </summary>
        private bool _majorMapUpdateRequested;

        public IObservable<bool> EditButtonCanExecuteObservable { get; set; }

        public IObservable<bool> TargetedCleanButtonCanExecuteObservable { get; set; }

        public IObservable<bool> ControlButtonsCanExecuteObservable { get; set; }

        public IObservable<long> MajorMapUpdateTimer { get; set; }

        public IObservable<long> MapControlResponseTimer { get; set; }

        public IObservable<long> ZoneDataTimer { get; set; }

        public IDisposable MajorMapUpdateDisposable { get; set; }

        public IDisposable MapControlResponseDisposable { get; set; }

        public IDisposable ZoneDataDisposable { get; set; }

        /// <summary>
        /// These properties use RaiseAndSetIfChanged, which raises no change notice when the new
        /// value equals the old; that is why CleaningPathData and AreaListData are set to null
        /// before being reassigned.
        /// </summary>
        public MapUpdateData MapUpdateData
        {
            get => _mapUpdateData;
            set => this.RaiseAndSetIfChanged(ref _mapUpdateData, value);
        }

        public MapLocationData DockLocationData
        {
            get => _dockLocationData;
            set => this.RaiseAndSetIfChanged(ref _dockLocationData, value);
        }

        public ImageSource RobotImageSrc
        {
            get => _robotImageSrc;
            set => this.RaiseAndSetIfChanged(ref _robotImageSrc, value);
        }

        public bool WetModeIconVisible
        {
            get => _wetModeIconVisible;
            set => this.RaiseAndSetIfChanged(ref _wetModeIconVisible, value);
        }

        public string WetDryModeDisplay
        {
            get => _wetDryModeDisplay;
            set => this.RaiseAndSetIfChanged(ref _wetDryModeDisplay, value);
        }

        public MapLocationData RobotLocationData
        {
            get => _robotLocationData;
            set => this.RaiseAndSetIfChanged(ref _robotLocationData, value);
        }

        /// <summary>
        /// Poses may hold null entries where path points are missing; MapObservable requests those
        /// ranges instead of publishing an incomplete path.
        /// </summary>
        public MapCleaningPathData CleaningPathData
        {
            get => _cleaningPathData;
            set => this.RaiseAndSetIfChanged(ref _cleaningPathData, value);
        }

        public MapAreaListData AreaListData
        {
            get => _areaListData;
            set => this.RaiseAndSetIfChanged(ref _areaListData, value);
        }

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        public ImageSource RobotBatteryIcon
        {
            get => _robotBatteryIcon;
            set => this.RaiseAndSetIfChanged(ref _robotBatteryIcon, value);
        }

        /// <summary>
        /// True for Paused, Starting, Cleaning, Spot, Docking and StartingDocking; set on the main
        /// thread by UpdateControlIconsAndStatus and unchanged by an Error status.
        /// </summary>
        public bool IsInCleaningSession
        {
            get => _isInCleaningSession;
            set => this.RaiseAndSetIfChanged(ref _isInCleaningSession, value);
        }

        public bool IsRobotRunning
        {
            get => _isRobotRunning;
            set => this.RaiseAndSetIfChanged(ref _isRobotRunning, value);
        }

        public string RobotStatus
        {
            get => _robotStatus;
            set => this.RaiseAndSetIfChanged(ref _robotStatus, value);
        }

        public string RobotControlIcon
        {
            get => _robotControlIcon;
            set => this.RaiseAndSetIfChanged(ref _robotControlIcon, value);
        }

        /// <summary>
        /// Device error or warning banner built by UpdateBanner; a visible Error type disables the
        /// control, dock, options, edit and targeted-clean commands.
        /// </summary>
        public MessageBannerData ErrorAlertBanner
        {
            get => _errorAlertBanner;
            set => this.RaiseAndSetIfChanged(ref _errorAlertBanner, value);
        }

        public MessageBannerData MessageBanner
        {
            get => _messageBanner;
            set => this.RaiseAndSetIfChanged(ref _messageBanner, value);
        }

        /// <summary>
        /// Set on the main thread after each map update; edit and targeted-clean stay disabled
        /// while false.
        /// </summary>
        public bool HasMap
        {
            get => _hasMap;
            set => this.RaiseAndSetIfChanged(ref _hasMap, value);
        }

        /// <summary>
        /// True from a locate tap until OnTimedLocateEvent runs.
        /// </summary>
        public bool IsRobotChiming
        {
            get => _isRobotChiming;
            set => this.RaiseAndSetIfChanged(ref _isRobotChiming, value);
        }

        /// <summary>
        /// Created disabled; enabling it on the first visible banner starts the countdown that
        /// hides the banner.
        /// </summary>
        private System.Timers.Timer _messageBannerTimer =
            new System.Timers.Timer(MESSAGE_BANNER_DURATION) { Enabled = false };

        /// <summary>
        /// While enabled, it blocks further locate taps and stops UpdateControlIconsAndStatus from
        /// overwriting the locating status.
        /// </summary>
        private System.Timers.Timer _locateRobotTimer =
            new System.Timers.Timer(LOCATE_ROBOT_DURATION) { Enabled = false };

        public string OfflineDescription
        {
            get => _offlineDescription;
            set => this.RaiseAndSetIfChanged(ref _offlineDescription, value);
        }

        public string OfflineTitle
        {
            get => _offlineTitle;
            set => this.RaiseAndSetIfChanged(ref _offlineTitle, value);
        }

        public bool HelpButtonVisible
        {
            get => _helpButtonVisible;
            set => this.RaiseAndSetIfChanged(ref _helpButtonVisible, value);
        }

        public ReactiveCommand<Unit, Unit> HelpCommand { get; set; }

        public ReactiveCommand<Unit, Unit> EditCommand { get; set; }

        public ReactiveCommand<Unit, Unit> TargetedCleanCommand { get; set; }

        /// <summary>
        /// -1 means no map-control request is outstanding; any other value is the id of the last
        /// request sent.
        /// </summary>
        private int _currentMapControlId = -1;
        /// <summary>
        /// True only in Cleaning or Docking; a change in this flag forces StartPolling and decides
        /// whether requests poll.
        /// </summary>
        private bool _isCleaning = false;

        /// <summary>
        /// True before the first poll and after ResetPage; StartPolling runs its request set while
        /// this is true or when told the clean status changed.
        /// </summary>
        private bool _startPollingMapData = true;

        public ProductControlMappingRobotViewModel
        (
            IThingsService thingsService,
            IProductService productService,
            IProductController productController,
            IStringProvider stringProvider,
            IStringNameForModelType stringNameForModelType,
            IAppStore store,
            IMappingDeviceUpdater mappingDeviceUpdater,
            IXamarinFormsDevice xamarinFormsDevice,
            IRandomGenerator randomGenerator,
            IModalPresenter modalPresenter,
            IAnalyticsService analyticsService
        )
        {
            _thingsService = thingsService;
            _productService = productService;
            _productController = productController;
            _stringProvider = stringProvider;
            _stringNameForModelType = stringNameForModelType;
            _store = store;
            _mappingDeviceUpdater = mappingDeviceUpdater;
            _xamarinFormsDevice = xamarinFormsDevice;
            _randomGenerator = randomGenerator;
            _modalPresenter = modalPresenter;
            _analyticsService = analyticsService;

            // Cleared before the interval below starts, so the first ticks do nothing until a map
            // size change is seen.
            _majorMapUpdateRequested = false;

            // The major-update interval is subscribed here, in the constructor, unlike the other
            // streams, which wait for a subscriber.
            StartMajorMapUpdateInterval();

            // False only when the error banner is visible and of type Error; a visible
            // DismissableWarning keeps the control buttons usable.
            ControlButtonsCanExecuteObservable = this.WhenAnyValue(x => x.ErrorAlertBanner,
                       banner => !banner.IsVisible
                                || banner.MessageBannerDataType !=
                                 MessageBannerDataType.Error);

            // Copies each store banner into MessageBanner and, when it is visible and no countdown
            // runs, hooks and starts the 2 s hide timer.
            MessageBannerVisibleObservable = store.Observe(Projections.MessageBannerData)
                                                  .Do(data =>
                                                  {
                                                      MessageBanner = new MessageBannerData
                                                      {
                                                          BannerColor = data.BannerColor,
                                                          IsVisible = data.IsVisible,
                                                          BannerMessage = data.BannerMessage,
                                                          MessageBannerDataType = data.MessageBannerDataType
                                                      };
                                                      if (data.IsVisible)
                                                      {
                                                          // The Enabled check stops a second countdown while
                                                          // one is running; OnTimedBannerEvent unhooks the
                                                          // handler when it fires.
                                                          if (!_messageBannerTimer.Enabled)
                                                          {
                                                              _messageBannerTimer.Elapsed += OnTimedBannerEvent;
                                                              _messageBannerTimer.Enabled = true;
                                                          }
                                                      }
                                                  });

            // Only MapControlResponse items are inspected; other response types pass through
            // unchanged.
            MapControlResponseObservable = _thingsService.CommandResponseObservable(_productController.thingName)
                                                        .Compact()
                                                        .Do(command =>
                                                        {
                                                            if (command.ResponseType == CommandResponseType.MapControlResponse)
                                                            {
                                                                // Responses to older requests carry a replaced id
                                                                // and are ignored, because every RequestMappingData
                                                                // call overwrites _currentMapControlId.
                                                                if (command.CommandId == _currentMapControlId)
                                                                {
                                                                    // Clearing the id lets StartPolling and the path-gap
                                                                    // check send again.
                                                                    _currentMapControlId = -1;
                                                                    _currentMapControlTime = DateTime.Now;

                                                                    // Success
                                                                    if (MapControlResponseDisposable != null)
                                                                    {
                                                                        // Stops the 10 s map-control timeout started when
                                                                        // SendArea was requested.
                                                                        MapControlResponseDisposable.Dispose();
                                                                    }

                                                                    ZoneDataDisposable?.Dispose();
                                                                    // Observable.Timer is cold, so each Subscribe on the
                                                                    // cached timer starts a fresh 20 s wait for zone
                                                                    // data; MapObservable disposes it when area data
                                                                    // arrives.
                                                                    ZoneDataDisposable = GetZoneInfoObservable().Subscribe();
                                                                }
                                                            }
                                                        });

            // The async Do callback is not awaited by Rx, so a new mapping item can begin while an
            // earlier one is still awaiting StartPolling or RequestMappingData.
            MapObservable = _thingsService
                           .MappingDictionaryObservable(_productController.thingName)
                           .Compact()
                           .Do(async data =>
                           {
                               // A change counts only when a previous id existed; the first map
                               // received never counts as a change.
                               var mapChanged = _mapId != null && _mapId != data.Keys.FirstOrDefault();
                               // An empty dictionary gives a null id, and then the item is
                               // ignored.
                               _mapId = data.Keys.FirstOrDefault();

                               if (_mapId != null)
                               {
                                   var newMapData = data[_mapId];

                                   // A different area list from the one already shown ends the
                                   // store's loading state; nothing is dispatched when no area
                                   // list was shown yet.
                                   if (AreaListData != null && !AreaListData.Equals(newMapData.AreaListData))
                                       _store.Dispatch(new Redux.Actions.Loading.LoadingComplete());

                                   // When the map switches mid-session, the old map data is
                                   // cleared and a forced poll fetches the new map.
                                   if (mapChanged && IsInCleaningSession)
                                   {
                                       MapUpdateData = null;
                                       DockLocationData = null;
                                       RobotLocationData = null;
                                       AreaListData = null;
                                       CleaningPathData = null;
                                       await StartPolling(true);
                                   }

                                   // Gaps are only filled when poses contain nulls, the first poll
                                   // has run, the robot is in a cleaning session, and no request
                                   // is outstanding unless the last one is over 5 s old.
                                   var pathIsNotComplete =
                                       newMapData?.CleaningPathData?.Poses != null &&
                                       (newMapData.CleaningPathData.Poses.Any(x => x == null) && !_startPollingMapData &&
                                        (_currentMapControlId < 0 ||
                                         DateTime.Now - _currentMapControlTime > TimeSpan.FromSeconds(5)) && IsInCleaningSession);

                                   if (pathIsNotComplete)
                                   {
                                       // From is the first null index plus one and to is the last
                                       // null index plus one; for poses [a, b, null, null, e,
                                       // null] that gives 3 and 6.
                                       var startPathFrom = newMapData.CleaningPathData.Poses.IndexOf((Pose)null) +
                                                           1;
                                       var endPathAt = newMapData.CleaningPathData.Poses.LastIndexOf((Pose)null) +
                                                           1;

                                       var commandList = new[] { MapDataCommand.SendPath };

                                       // This request polls at the 2 s path rate and, like every
                                       // request, replaces the outstanding control id.
                                       await RequestMappingData(commandList, poseFrom: startPathFrom,
                                           poseTo: endPathAt, updateRate: PATH_UPDATE_RATE_WHILE_CLEANING_SECONDS,
                                           isPolling: true);
                                   }
                                   else if (newMapData.CleaningPathData?.Poses != null &&
                                            newMapData.CleaningPathData.Poses.All(x => x != null))
                                   {
                                       // Nulling first makes the reassignment raise a change
                                       // notice even when the new path equals the old one.
                                       CleaningPathData = null;
                                       CleaningPathData = newMapData.CleaningPathData;
                                   }
                                   
                                   // Null-conditional comparison also counts the first map as a
                                   // change: null against a real height differs, so the first map
                                   // schedules a major update.
                                   if (MapUpdateData?.Height != newMapData?.MapUpdateData?.Height ||
                                       MapUpdateData?.Width != newMapData?.MapUpdateData?.Width)
                                   {
                                       _majorMapUpdateRequested = true;
                                   }

                                   // These are assigned even when newMapData holds null parts, so
                                   // missing dock or robot data clears what is shown.
                                   MapUpdateData = newMapData.MapUpdateData;
                                   DockLocationData = newMapData.DockLocationData;
                                   RobotLocationData = newMapData.RobotLocationData;
                                   // Set to null first so bindings get a notice even when the new
                                   // area list equals the old one.
                                   AreaListData = null;
                                   AreaListData = newMapData.AreaListData;

                                   // Area data has arrived, so the 20 s zone-data timeout is no
                                   // longer needed.
                                   if (AreaListData != null)
                                   {
                                       if (ZoneDataDisposable != null)
                                       {
                                           ZoneDataDisposable.Dispose();
                                       }
                                   }

                                   // Posted to the main thread, so HasMap, and the edit and
                                   // targeted-clean buttons that depend on it, update after this
                                   // callback returns.
                                   _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                                   {
                                       HasMap = MapUpdateData != null;
                                   });
                               }
                           });

            CurrentDeviceObservable = _thingsService.ThingObservable(_productController.thingName)
                                                    .Do(async device =>
                                                            {
                                                                CurrentConnectedDevice = device;
                                                                // Read before any map-control or operation request,
                                                                // so requests use the model of the latest device
                                                                // item.
                                                                _currentModelType = CurrentConnectedDevice?
                                                                                   .ProductType
                                                                                   ?.ModelType ??
                                                                                    ModelType.SpinWave;

                                                                // Posts status, icon and session changes to the main
                                                                // thread, so IsInCleaningSession may still hold the
                                                                // old value during the rest of this callback.
                                                                UpdateControlIconsAndStatus(device.OperationMode);
                                                                UpdateHelpButton();

                                                                // Keeps the previous cleaning flag so a switch into
                                                                // or out of Cleaning or Docking can force a poll;
                                                                // for example Docked to Cleaning gives
                                                                // StartPolling(true).
                                                                var wasCleaning = _isCleaning;
                                                                _isCleaning = (device.OperationMode ==
                                                                              OperationStatusType.Cleaning ||
                                                                              device.OperationMode ==
                                                                              OperationStatusType.Docking);
                                                                // Forgets any outstanding request on disconnect, so
                                                                // polling can start again once the device
                                                                // reconnects.
                                                                if (!device.IsConnected)
                                                                {
                                                                    _currentMapControlId = -1;
                                                                    _currentMapControlTime = DateTime.Now;
                                                                }

                                                                // With false, StartPolling still runs while
                                                                // _startPollingMapData is set, which covers the
                                                                // first device item.
                                                                await StartPolling(wasCleaning != _isCleaning);
                                                                RobotBatteryIcon = ConnectedDevice.GetBatteryStateImage(device.IsCharging,
                                                                    device.BatteryStatus, false);
                                                                WetModeIconVisible = device.CleanTankPresent;
                                                                // Resets the mode text and image each time; with
                                                                // neither tank nor bin present the text stays empty
                                                                // and the default image is kept.
                                                                WetDryModeDisplay = "";
                                                                RobotImageSrc = ImageSource.FromFile("large_durable_image_spinwave2");

                                                            // A clean tank wins over a dirt bin; only the dry
                                                            // mode switches to the dry robot image.
                                                            if (device.CleanTankPresent)
                                                            {
                                                                WetDryModeDisplay = _stringProvider.GetString("spinwave_mode_wet");
                                                            }
                                                            else if (device.DirtBinPresent)
                                                            {
                                                                WetDryModeDisplay = _stringProvider.GetString("spinwave_mode_dry");
                                                                RobotImageSrc = ImageSource.FromFile("large_durable_image_spinwave2_dry");
                                                            }

                                                                // Rebuilt after every device item so error and
                                                                // warning banners follow the device state.
                                                                UpdateBanner();
                                                            }
                                                    );

            IsDeviceConnectedObservable = CurrentDeviceObservable
                                         .Select(device => device.IsConnected)
                                         .DistinctUntilChanged()
                                         .Do(async isConnected =>
                                         {
                                             // Forces a poll when the device comes back online
                                             // while not cleaning; on disconnect StartPolling
                                             // finds IsConnected false and does nothing.
                                             await StartPolling(isConnected && !_isCleaning);
                                         });

            // One-second window used by UpdateOperationMode.
            _throttleOperationMode = new Throttle(TimeSpan.FromSeconds(1));

            // Toggles between clean and pause based on the current mode; modes not listed here,
            // such as Connecting, make the command do nothing.
            RobotControlCommand = ReactiveCommand.Create(() =>
                {
                    switch (CurrentConnectedDevice.OperationMode)
                    {
                        case OperationStatusType.Docked:
                        case OperationStatusType.Error:
                        case OperationStatusType.Paused:
                        case OperationStatusType.Sleep:
                        case OperationStatusType.Ready:
                        case OperationStatusType.Standby:
                            UpdateOperationMode(OperationCommandType.Clean);
                            break;
                        case OperationStatusType.Docking:
                        case OperationStatusType.Starting:
                        case OperationStatusType.Cleaning:
                        case OperationStatusType.Spot:
                        case OperationStatusType.StartingDocking:
                            UpdateOperationMode(OperationCommandType.Pause);
                            break;
                    }
                }, ControlButtonsCanExecuteObservable);

            // Opens a modal for the visible error or warning banner, keyed by base model number
            // and banner type, for example a key of the form model.Error.
            ErrorAlertTappedCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                if (ErrorAlertBanner.IsVisible)
                {
                    var options = new ModalOptions
                    {
                        ModalKey =
                            $"{_currentConnectedDevice.BaseModelNumber}.{ErrorAlertBanner.MessageBannerDataType}",
                        TitleToken = ErrorAlertBanner.BannerModalTitle,
                        BodyToken = ErrorAlertBanner.BannerModalBody,
                        OptionsTokens = new[] { "ok_button" },
                        ModalIcon = ErrorAlertBanner.MessageBannerDataType == MessageBannerDataType.DismissableWarning
                            ? "icon_warning"
                            : "icon_warning_critical"
                    };
                    await _modalPresenter.PresentMultiOptionModal(options);
                }
            });

            // Sends a Dock request through the same throttle and error-banner gating as the other
            // control buttons.
            RobotDockCommand = ReactiveCommand.Create(() =>
                                                     {
                                                         if (CurrentConnectedDevice.OperationMode !=
                                                             OperationStatusType.Paused ||
                                                             CurrentConnectedDevice.OperationMode !=
                                                             OperationStatusType.Docking)
                                                         {
                                                             UpdateOperationMode(OperationCommandType.Dock);
                                                         } 
                                                     },
                                                     ControlButtonsCanExecuteObservable);

            // Marshals to the main thread so the timer check, status text and chime flag change in
            // one place with the timer handler.
            LocateRobotCommand = ReactiveCommand.Create(() =>
            {
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    // Lets not receive too many locate robot commands from the user
                    if (!_locateRobotTimer.Enabled)
                    {
                        UpdateOperationMode(OperationCommandType.Ping);
                        RobotStatus = _stringProvider.GetString("robot_locating_status");
                        IsRobotChiming = true;

                        // OnTimedLocateEvent unhooks itself, so each locate period has one handler
                        // attached.
                        _locateRobotTimer.Elapsed += OnTimedLocateEvent;
                        _locateRobotTimer.Enabled = true;
                    }
                });
            });

            // Asks the store to show the settings page for this thing; disabled while an error
            // banner is visible.
            CleaningOptionsCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new ShowDurableSettings(_productController.thingName));
            },
                                                           ControlButtonsCanExecuteObservable);

            // Editing needs a map, no error banner, and either no cleaning session or a Paused
            // robot; for example a map while Cleaning gives false, while Paused gives true.
            EditButtonCanExecuteObservable = 
                Observable.CombineLatest(
                   this.WhenAnyValue(x => x.HasMap, 
                                     x => x.IsInCleaningSession,
                                     x => x.CurrentConnectedDevice.OperationMode,
                                    (hasMap,
                                    isCleaning,
                                    operationMode) => hasMap && (!isCleaning ||
                                          operationMode ==
                                          OperationStatusType.Paused)), 
                ControlButtonsCanExecuteObservable, 
                (canEdit, noErrors) => canEdit && noErrors);

            // Targeted cleaning needs a map and no visible Error banner, whatever the cleaning
            // state.
            TargetedCleanButtonCanExecuteObservable =
                Observable.CombineLatest(
                   ControlButtonsCanExecuteObservable, 
                   this.WhenAnyValue(x => x.HasMap), 
                              (controlsCanExecute, hasMap) =>
                {
                    return controlsCanExecute && hasMap;
                });

            // A null canExecute leaves this command always enabled.
            HelpCommand = ReactiveCommand.CreateFromTask(async () =>
                {
                    // Fallback address, kept when product details cannot be loaded or have no
                    // entry for this model.
                    var url = "https://www.manufacturer.example";
                    try
                    {
                        // Any failure here, such as a missing model key, is swallowed and the
                        // fallback stays.
                        var productDetailsDictionary =
                            await _productService.GetProductDetails(false);
                        var productDetails =
                            productDetailsDictionary[
                                CurrentConnectedDevice.ModelNumber];
                        url = productDetails.TutorialUrl;
                    }
                    catch
                    {
                    }

                    // Tracking and dispatch failures are also swallowed, so the command never
                    // faults.
                    try
                    {
                        _analyticsService.TrackEvent(AnalyticsConstants.Mapping.MappingProductControlPage,
                                                     AnalyticsConstants.Mapping.MappingTutorial);
                        _store.Dispatch(new UserGuideSelected(url));
                    }
                    catch
                    {
                    }
                },
                null);

            // Creates an empty area list if none arrived so the edit page always gets one, and
            // passes a Clone rather than the instance held here.
            EditCommand = ReactiveCommand.Create(() =>
                {
                    if (AreaListData == null) AreaListData = new MapAreaListData();
                    _store.Dispatch(new OpenEditPage(
                                        MapUpdateData,
                                        DockLocationData,
                                        RobotLocationData,
                                        AreaListData.Clone(),
                                        _mapId));
                },
                EditButtonCanExecuteObservable);

            // Same inputs as EditCommand but opens the targeted-clean page, gated by
            // TargetedCleanButtonCanExecuteObservable.
            TargetedCleanCommand = ReactiveCommand.Create(() =>
                {
                    if (AreaListData == null) AreaListData = new MapAreaListData();
                    _store.Dispatch(new OpenTargetedCleanPage(
                                        MapUpdateData,
                                        DockLocationData,
                                        RobotLocationData,
                                        AreaListData.Clone(),
                                        _mapId));
                },
                TargetedCleanButtonCanExecuteObservable);

            // Marks the current alert type as dismissed for this device and rebuilds the banner.
            DismissBannerCommand = ReactiveCommand.Create(() =>
            {
                // Builds new preferences when none were cached or they lack a thing name;
                // otherwise only the current alert type's flag is set.
                if (string.IsNullOrEmpty(_alertPreferences?.ThingName))
                {
                    _alertPreferences = new ThingAlertPreferences
                    {
                        ThingName = _currentConnectedDevice.ThingName,
                        ShouldRefreshOnLaunch = true,
                        ProductAlertPreferences = new Dictionary<DeviceAlertType, bool>
                        {
                            {_currentAlertType, true}
                        }
                    };
                }
                else
                {
                    _alertPreferences.ProductAlertPreferences[_currentAlertType] = true;
                }

                // Persists the dismissal through the things service before the banner is rebuilt.
                _thingsService.SaveThingAlertPreferences(_alertPreferences);

                UpdateBanner();
            });
        }

        /// <summary>
        /// Called from the constructor; calling it again replaces the stored disposable without
        /// disposing the earlier subscription.
        /// </summary>
        public void StartMajorMapUpdateInterval()
        {
            MajorMapUpdateDisposable = MajorMapUpdateObservable().Subscribe();
        }

        /// <summary>
        /// Created once and cached; each Subscribe starts a new 10 s countdown that tracks a
        /// timeout and resets the page unless disposed first.
        /// </summary>
        public IObservable<long> GetMapControlResponseObservable()
        {
            if (MapControlResponseTimer == null) {
                MapControlResponseTimer = Observable.Timer(TimeSpan.FromSeconds(10)).Do(async value =>
                {
                    _analyticsService.TrackEvent(AnalyticsConstants.Mapping.MappingProductControlPage, 
                                                 AnalyticsConstants.Mapping.MapControlResponseTimeout);
                    StructuredLogger.Debug("Timeout awaiting a mapcontrol response");
                    ResetPage();
                });
            }
            return MapControlResponseTimer;
        }

        /// <summary>
        /// Cached like the map-control timer; each Subscribe starts a 20 s countdown ending in
        /// ResetPage unless area data or a new response disposes it.
        /// </summary>
        public IObservable<long> GetZoneInfoObservable()
        {
           if (ZoneDataTimer == null) {
               ZoneDataTimer = Observable.Timer(TimeSpan.FromSeconds(20)).Do(async value =>
               {
                   _analyticsService.TrackEvent(AnalyticsConstants.Mapping.MappingProductControlPage,
                                                AnalyticsConstants.Mapping.MapWithoutZones);
                   StructuredLogger.Debug("Timeout awaiting zone info");
                   ResetPage();
               });
           }
           return ZoneDataTimer;
        }

        /// <summary>
        /// Cached interval; the update runs on the first tick after a size change, and the flag is
        /// cleared only after the awaited update finishes.
        /// </summary>
        public IObservable<long> MajorMapUpdateObservable()
        {
            if (MajorMapUpdateTimer == null)
            {
                // Runs every MAJOR_MAP_UPDATE_THROTTLE_RATE_SECONDS (3 s). A
                // refresh happens only when a size change has flagged one.
                MajorMapUpdateTimer = Observable.Interval(TimeSpan.FromSeconds(MAJOR_MAP_UPDATE_THROTTLE_RATE_SECONDS))
                                                .Do
                                                (
                                                    async value =>
                                                    {
                                                        if (_majorMapUpdateRequested)
                                                        {
                                                            // A size change seen while this update is awaited is
                                                            // also cleared when it finishes.
                                                            await MajorMapUpdate();
                                                            _majorMapUpdateRequested = false;
                                                        }
                                                    });
            }

            return MajorMapUpdateTimer;
        }

        /// <summary>
        /// Restores the state before the first poll: no outstanding id, the first-poll flag set,
        /// then a poll.
        /// </summary>
        internal void ResetPage()
        {
            _startPollingMapData = true;
            _currentMapControlId = -1;
            _currentMapControlTime = DateTime.Now;
            // Blocks the calling thread, here an Rx timer callback, until StartPolling has sent
            // its requests.
            Task.Run(() => StartPolling()).Wait();
        }

        /// <summary>
        /// Sends at most one operation request per open throttle; calls during the closed window
        /// only log.
        /// </summary>
        private void UpdateOperationMode(OperationCommandType newMode)
        {
            if (_throttleOperationMode.IsThrottleOpen())
            {
                _throttleOperationMode.CloseThrottle();

                // A new random request id is attached to each dispatched request.
                var rnd = new Random();
                var requestId = rnd.Next();

                // The sixth argument is false only for Ping and true for Clean, Pause and Dock.
                _store.Dispatch(new UpdateDeviceRequested(newMode, _productController.thingName,
                    _currentModelType,
                    false, false, newMode != OperationCommandType.Ping, "", "",
                    requestId: requestId));
            }
            else
            {
                StructuredLogger.Info("Throttle is closed, can't toggle operation mode yet");
            }
        }

        /// <summary>
        /// Maps an operation status to session, running, status text and control icon; unlisted
        /// statuses leave session and running false with empty text and icon.
        /// </summary>
        private void UpdateControlIconsAndStatus(OperationStatusType status)
        {
            // Connecting gets the connecting title; every other status gets the offline error
            // title, and the description is always the offline error text.
            var offlineTitleToken = status == OperationStatusType.Connecting
                ? StringNameForModelType.StringName.GeneralRobotOfflineConnectingMessage
                : StringNameForModelType.StringName.GeneralRobotOfflineErrorMessage;
            var isInCleaningSession = false;
            var isRobotRunning = false;
            var robotStatus = string.Empty;
            var robotIcon = string.Empty;

            switch (status)
            {
                case OperationStatusType.Paused:
                    isInCleaningSession = true;
                    robotStatus = _stringProvider.GetString("robot_paused_status");
                    robotIcon = "button_ready";
                    break;
                case OperationStatusType.Docked:
                case OperationStatusType.Sleep:
                case OperationStatusType.Ready:
                case OperationStatusType.Standby:
                    isInCleaningSession = false;
                    robotStatus = _stringProvider.GetString("robot_ready_status");
                    robotIcon = "button_ready";
                    break;
                case OperationStatusType.Starting:
                case OperationStatusType.Cleaning:
                case OperationStatusType.Spot:
                    isInCleaningSession = true;
                    isRobotRunning = true;
                    robotStatus = _stringProvider.GetString("robot_cleaning_status");
                    robotIcon = "button_pause";
                    break;
                case OperationStatusType.Docking:
                case OperationStatusType.StartingDocking:
                    isInCleaningSession = true;
                    isRobotRunning = true;
                    robotStatus = _stringProvider.GetString("robot_docking_status");
                    robotIcon = "button_pause";
                    break;
                // Error only sets the status text; the guard below keeps the previous session,
                // running and icon values.
                case OperationStatusType.Error:
                    robotStatus = _stringProvider.GetString("error_dialog_title");
                    break;
            }

            // Properties are set on the main thread, after this method returns.
            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                OfflineTitle = _stringNameForModelType.GetProductSpecificTextForModelType(offlineTitleToken, _currentModelType);
                OfflineDescription = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.GeneralRobotOfflineErrorMessage, _currentModelType);
                if (status != OperationStatusType.Error)
                {
                    IsInCleaningSession = isInCleaningSession;
                    IsRobotRunning = isRobotRunning;
                    RobotControlIcon = robotIcon;
                }

                // Leaves the locating text in place while the locate timer runs;
                // OnTimedLocateEvent calls this method again afterwards.
                if (!_locateRobotTimer.Enabled)
                    RobotStatus = robotStatus;
            });
        }

        /// <summary>
        /// async void: called without awaiting from the device callback, and any failure keeps the
        /// previous visibility.
        /// </summary>
        private async void UpdateHelpButton()
        {
            try
            {
                var productDetailsDictionary =
                    await _productService.GetProductDetails(false);
                var productDetails =
                    productDetailsDictionary[CurrentConnectedDevice.ModelNumber];
                // Visible only when this model's tutorial address is non-empty.
                HelpButtonVisible =
                    !string.IsNullOrEmpty(productDetails.TutorialUrl);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on a timer thread: dispatches the same banner text and colour as hidden with type
        /// None, then stops and unhooks the timer.
        /// </summary>
        private void OnTimedBannerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            _store.Dispatch(new MessageBanner(MessageBanner.BannerMessage,
                                              Ui.Alerts.MessageBannerDataType.None,
                                              MessageBanner.BannerColor,
                                              false));

            if (_messageBannerTimer.Enabled)
            {
                _messageBannerTimer.Enabled = false;
                _messageBannerTimer.Elapsed -= OnTimedBannerEvent;
            }
        }

        /// <summary>
        /// Ends the locate period on the main thread: stops and unhooks the timer, clears the chime
        /// flag and restores the status from the current mode.
        /// </summary>
        private void OnTimedLocateEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                if (_locateRobotTimer.Enabled)
                {
                    _locateRobotTimer.Enabled = false;
                    _locateRobotTimer.Elapsed -= OnTimedLocateEvent;
                    IsRobotChiming = false;
                    UpdateControlIconsAndStatus(CurrentConnectedDevice.OperationMode);
                }
            });
        }

        /// <summary>
        /// Cached interval on the given scheduler or the task pool; the scheduler parameter lets a
        /// test scheduler drive it.
        /// </summary>
        public IObservable<long> GetMappingRateObservable(IScheduler scheduler = null)
        {
            if (MappingUpdateRateRefresher == null)
            {
                MappingUpdateRateRefresher = Observable.Interval(MAPPING_REFRESH_INTERVAL,
                                                                 scheduler ?? RxApp.TaskpoolScheduler)
                                                       .Do
                                                       (
                                                            async value =>
                                                            {
                                                                // Runs only with a connected device, a map shown and
                                                                // a cleaning session; otherwise the tick does
                                                                // nothing.
                                                                if ((_currentConnectedDevice?.IsConnected ?? false) &&
                                                                    MapUpdateData != null &&
                                                                    IsInCleaningSession)
                                                                {
                                                                    // Location at 5 s, path at 2 s and coordinates at 1
                                                                    // s; each call replaces the control id, so only the
                                                                    // last request's response is matched.
                                                                    await RequestMappingData(new[] { MapDataCommand.SendRobotLocation }, updateRate: 5, isPolling: _isCleaning);

                                                                    await RequestMappingData(new[]
                                                                                             {
                                                                                                 MapDataCommand.SendPath
                                                                                             },
                                                                                             updateRate :
                                                                                             PATH_UPDATE_RATE_WHILE_CLEANING_SECONDS,
                                                                                             isPolling: _isCleaning);

                                                                    await RequestMappingData(new[]
                                                                                            {
                                                                                                MapDataCommand.SendRobotCoord
                                                                                            },
                                                                                             updateRate :
                                                                                             ROBOT_LOCATION_UPDATE_RATE_WHILE_CLEANING_SECONDS,
                                                                                             isPolling: _isCleaning);
                                                                }
                                                            }
                                                            );
            }

            return MappingUpdateRateRefresher;
        }

        /// <summary>
        /// Sends the map requests that begin a poll cycle, only for a connected device with no
        /// request outstanding and either the first-poll flag set or a forced change.
        /// </summary>
        public async Task StartPolling(bool cleanStatusChanged = false)
        {
            // Binary | binds tighter than &&, so this reads connected and (first poll or changed)
            // and no outstanding id.
            if (CurrentConnectedDevice != null &&
                CurrentConnectedDevice.IsConnected  && _startPollingMapData | cleanStatusChanged &&
                _currentMapControlId < 0)
            {
                // The flag clears on the main thread after this point, so a call arriving before
                // then can still pass the guard.
                _xamarinFormsDevice.BeginInvokeOnMainThread(()  =>
                {
                    _startPollingMapData = false;
                });
                
                var _mapCommandList = new[]
                {
                    MapDataCommand.SendRobotLocation
                };

                // While idle, dock, areas and robot coordinates are asked for once too; SendArea
                // also starts the 10 s response timeout.
                if (!_isCleaning)
                {
                    _mapCommandList = _mapCommandList.Concat(
                        new MapDataCommand[]
                        {
                            MapDataCommand.SendDockCoord,
                            MapDataCommand.SendArea,
                            MapDataCommand.SendRobotCoord
                        }).ToArray();
                }


                // When cleaning, robot location is polled at the 5 s default rate; when idle,
                // isPolling is false and no rate is sent.
                await RequestMappingData(_mapCommandList, isPolling: _isCleaning);

                // During cleaning, path and robot coordinates are polled; the last call's id is
                // the one a response must match.
                if (_isCleaning)
                {
                    var commandList = new[] { MapDataCommand.SendPath };

                    await RequestMappingData(commandList, updateRate: 2, isPolling: true);

                    await RequestMappingData(new[] { MapDataCommand.SendRobotCoord },
                        updateRate: ROBOT_LOCATION_UPDATE_RATE_WHILE_CLEANING_SECONDS, isPolling: true);
                }
            }
        }

        /// <summary>
        /// Re-fetches areas and dock once, then the whole known path, after the map size changes.
        /// </summary>
        public async Task MajorMapUpdate()
        {
            var _mapCommandList = new[] {MapDataCommand.SendArea,MapDataCommand.SendDockCoord};
           
            await RequestMappingData(_mapCommandList);
            
            // Path indexes are zero-based, so 40 poses give poseFrom 0 and poseTo 39.
            if (CleaningPathData?.Poses != null && CleaningPathData.Poses.Count > 0)
            { 
                await RequestMappingData(new[] { MapDataCommand.SendPath }, poseFrom: 0, poseTo: CleaningPathData.Poses.Count - 1,
                    updateRate: PATH_UPDATE_RATE_WHILE_CLEANING_SECONDS, isPolling: _isCleaning);
            }
        }

        /// <summary>
        /// Sends one map-control request: a rate only when polling, a new control id, optional pose
        /// range, and the timeout when areas are asked for.
        /// </summary>
        public async Task RequestMappingData(MapDataCommand[] commandList, bool isPolling = false, int? updateRate = 5,
                                             int? poseFrom = null, int? poseTo = null)
        {
            TimeSpan? updateRateTimeSpan = null;

            // An update rate is sent only for polling; isPolling true with updateRate 2 gives 2 s,
            // and isPolling false gives null whatever the rate.
            if (isPolling && updateRate.HasValue)
                updateRateTimeSpan = TimeSpan.FromSeconds(updateRate.Value);

            // The new id replaces the last one, so a late response to an earlier request no longer
            // matches.
            _currentMapControlId = _randomGenerator.GetRandomInt(exclusiveMinValue: -1);
            _currentMapControlTime = DateTime.Now;
            
            // Only requests that include SendArea start the 10 s map-control timeout, replacing
            // any earlier one.
            if (Array.Exists(commandList, s => s == MapDataCommand.SendArea))
            {
                MapControlResponseDisposable?.Dispose();
                MapControlResponseDisposable = GetMapControlResponseObservable().Subscribe();
                StructuredLogger.Debug("Started waiting for the map control message");
            }

            await _mappingDeviceUpdater.UpdateMapControl(_productController.thingName,
                                                         _mapId,
                                                         _currentMapControlId,
                                                         commandList,
                                                         updateRateTimeSpan,
                                                         poseFrom,
                                                         poseTo);

            // After a one-off request outside a cleaning session, the locally stored path is
            // removed and the shown poses are emptied on the main thread.
            if(!isPolling && CurrentConnectedDevice?.ThingName != null && !IsInCleaningSession &&
               _mapId != null && CleaningPathData != null)
            {                
                _thingsService.RemoveLocalMapPath(CurrentConnectedDevice.ThingName, _mapId);
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    CleaningPathData.Poses = new List<Pose>();
                });
            }
        }

        /// <summary>
        /// Builds the device banner: a red error banner when the device reports an error with
        /// banner text, otherwise at most one orange dismissable warning, dirt bin first, then
        /// filter.
        /// </summary>
        public void UpdateBanner()
        {
            // Starts hidden and transparent; an error code without banner text leaves it that way.
            var banner = new MessageBannerData { BannerColor = Color.Transparent };
            if (_currentConnectedDevice.HasError())
            {
                var errorCodeBannerText = _stringProvider.GetErrorCodeBannerText(_currentConnectedDevice.BaseModelNumber,
                                                                       _currentConnectedDevice.ErrorCode);
                if (!string.IsNullOrEmpty(errorCodeBannerText))
                {
                    banner.BannerColor = ObroriaColor.Red;
                    banner.IsVisible = true;
                    banner.BannerMessage = errorCodeBannerText;
                    banner.MessageBannerDataType = MessageBannerDataType.Error;
                    banner.BannerModalTitle = _stringProvider.GetErrorCodeTitleText(_currentConnectedDevice.BaseModelNumber,
                                                                                    _currentConnectedDevice.ErrorCode);
                    banner.BannerModalBody = _stringProvider.GetErrorCodeMessage(_currentConnectedDevice.BaseModelNumber,
                                                                                 _currentConnectedDevice.ErrorCode);
                }

            }
            else
            {
                // The warning flags and texts below are filled by the first warning that applies.
                var warningDisplayed = false;
                var bannerText = string.Empty;
                var modalTitle = string.Empty;
                var modalBody = string.Empty;

                // Reset each run so a later dismissal marks only the warning actually shown.
                _currentAlertType = DeviceAlertType.None;

                ThingAlertPreferences preferences = null;

                // A true preference entry means the warning was dismissed before; a missing entry
                // reads as false, so the warning shows.
                if (_currentConnectedDevice.DirtBinFull)
                {
                    // show dirtbin full banner
                    preferences = _thingsService.GetThingAlertPreferences(_currentConnectedDevice.ThingName);
                    preferences.ProductAlertPreferences.TryGetValue(DeviceAlertType.DirtBinFull, out var dirtBinFullShown);
                    if (!dirtBinFullShown)
                    {
                        bannerText = _stringProvider.GetString("pc_banner_alert_dirtbin");
                        modalTitle = _stringProvider.GetString("pc_modal_alert_dirtbin_title");
                        modalBody = _stringProvider.GetString("pc_modal_alert_dirtbin_message");
                        warningDisplayed = true;
                        _currentAlertType = DeviceAlertType.DirtBinFull;
                    }
                }

                // Filter checks run only when no dirt-bin warning was chosen, and also when no
                // service data exists.
                if ((_currentConnectedDevice.ServiceRequired == null ||
                    _currentConnectedDevice.ServiceRequired.FilterStatus != ServiceStatusType.Normal) && 
                    !warningDisplayed)
                {
                    // show filter full banner if not currently displaying
                    // another warning
                    if (preferences == null)
                    {
                        preferences = _thingsService.GetThingAlertPreferences(_currentConnectedDevice.ThingName);
                    }
                    preferences.ProductAlertPreferences.TryGetValue(DeviceAlertType.FilterCritical, out var filterAlertShown);
                    if (!filterAlertShown)
                    {
                        // With a name, the placeholder plus its trailing space becomes the name
                        // plus a space; without one it is removed, so no gap is left.
                        var deviceName = string.IsNullOrWhiteSpace(_currentConnectedDevice.Name)
                            ? string.Empty
                            : _currentConnectedDevice.Name + " ";

                        // Only Need and Critical choose the filter warning; a null service status
                        // matches no case and no banner shows.
                        switch (_currentConnectedDevice.ServiceRequired?.FilterStatus)
                        {
                            case ServiceStatusType.Need:
                            case ServiceStatusType.Critical:
                                _currentAlertType = DeviceAlertType.FilterCritical;
                                bannerText = _stringProvider.GetString("pc_banner_alert_filter")
                                    ?.Replace("[Robot Name] ", deviceName);
                                break;                                
                        }

                        // Title and body are built even when no filter warning was chosen, but
                        // they reach the banner only when warningDisplayed is set.
                        modalTitle = _stringProvider.GetString("pc_modal_alert_filter_title")
                            ?.Replace("[Robot Name]", CurrentConnectedDevice.Name);
                        modalBody = _stringProvider.GetString("pc_modal_alert_filter_message");
                        warningDisplayed = _currentAlertType == DeviceAlertType.FilterCritical;
                    }
                }

                //Need to update this when dismissed
                _alertPreferences = preferences ?? _alertPreferences;
                if (warningDisplayed)
                {
                    banner.BannerColor = ObroriaColor.AlertOrange;
                    banner.IsVisible = true;
                    banner.BannerMessage = bannerText;
                    banner.MessageBannerDataType = MessageBannerDataType.DismissableWarning;
                    banner.BannerModalTitle = modalTitle;
                    banner.BannerModalBody = modalBody;
                }
            }
            // Assigning the banner reevaluates ControlButtonsCanExecuteObservable and every
            // command gated by it.
            ErrorAlertBanner = banner;
        }

        /// <summary>
        /// Disposing these subscriptions stops the pending timeouts and the major-update interval.
        /// </summary>
        public void Dispose()
        {
            ZoneDataDisposable?.Dispose();
            MapControlResponseDisposable?.Dispose();
            MajorMapUpdateDisposable?.Dispose();
        }
    }
}
