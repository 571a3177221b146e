/*
 * This view model backs a targeted-clean page. It takes map data through Initialize, tracks which
 * map areas are selected and whether a one-time zone is present, and starts a clean on the robot.
 * Each device update from the things service goes through UpdateState, which records the robot's
 * wet/dry configuration and the zone ids that don't match it. A change in connection state also
 * rebuilds the banner. StartCleaningCommand only raises SaveTemporaryAreaListData; the zone update
 * is sent to the robot when TemporaryAreaListSaved is called. Two banners, an offline error and a
 * wrong-configuration warning, are kept separately, and AlertBanner shows one of them, preferring
 * the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ProductControl.Mapping;
using Obroria.Utils;
using Obroria.Utils.Mapping;
using Obroria.Ui.Alerts;
using ReactiveUI;
using Obroria.RobotCore;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using StructuredLogging;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public class MappingTargetedCleanPageViewModel : ReactiveObject
    {
        private readonly IAppStore _store;
        private readonly IThingsService _thingsService;
        private readonly IProductController _productController;
        private readonly IStringProvider _stringProvider;
        private readonly IMappingDeviceUpdater _mappingDeviceUpdater;
        private readonly IRandomGenerator _randomGenerator;
        private readonly IAnalyticsService _analyticsService;
        private MapUpdateData _mapUpdateData;
        private MapLocationData _dockLocationData;
        private MapLocationData _robotLocationData;
        private MapAreaListData _areaListData;
        private ConnectedDevice _currentConnectedDevice;
        private bool _wetModeIconVisible;
        private string _wetDryModeDisplay;
        private string _addRemoveOneTimeZoneButtonText;
        private WetDryConfiguration _robotWetDryConfig;
        private string _mapID;

        /// <summary>
        /// One-time zones. The remove path assigns a new list instead of clearing this one, so the
        /// new reference raises a change notification.
        /// </summary>
        private List<PolygonStamped> _temporaryCleanAreas = new List<PolygonStamped>();

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }
        public IObservable<bool> IsDeviceConnectedObservable { get; set; }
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

        public MapLocationData RobotLocationData
        {
            get => _robotLocationData;
            set => this.RaiseAndSetIfChanged(ref _robotLocationData, value);
        }

        public MapAreaListData AreaListData
        {
            get => _areaListData;
            set => this.RaiseAndSetIfChanged(ref _areaListData, value);
        }

        public List<PolygonStamped> TemporaryCleanAreas
        {
            get => _temporaryCleanAreas;
            set => this.RaiseAndSetIfChanged(ref _temporaryCleanAreas, value);
        }

        /// <summary>
        /// Set to true by StartCleaningCommand to ask for the temporary area list to be saved.
        /// TemporaryAreaListSaved sets it back to false before starting the clean.
        /// </summary>
        private bool _saveTemporaryAreaListData = false;
        public bool SaveTemporaryAreaListData
        {
            get => _saveTemporaryAreaListData;
            set => this.RaiseAndSetIfChanged(ref _saveTemporaryAreaListData, value);
        }

        /// <summary>
        /// Defaults to one.
        /// </summary>
        private int _selectedCleanAreasLimit = 1;
        public int SelectedCleanAreasLimit
        {
            get => _selectedCleanAreasLimit;
            set => this.RaiseAndSetIfChanged(ref _selectedCleanAreasLimit, value);
        }

        private List<PolygonStamped> _selectedAreas = new List<PolygonStamped>();

        public List<PolygonStamped> SelectedAreas
        {
            get => _selectedAreas;
            set => this.RaiseAndSetIfChanged(ref _selectedAreas, value);
        }

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        /// <summary>
        /// AreaTypeMin means no area is being drawn. The add command sets this to CleanAreaBoth,
        /// and AreaAdded sets it back to AreaTypeMin once an area arrives.
        /// </summary>
        private MappingTranslator.ROSAreaType _addNewTemporaryArea = MappingTranslator.ROSAreaType.AreaTypeMin;

        public MappingTranslator.ROSAreaType AddNewTemporaryArea
        {
            get => _addNewTemporaryArea;
            set => this.RaiseAndSetIfChanged(ref _addNewTemporaryArea, value);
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

        private bool _startCleaningButtonEnabled = false;
        public bool StartCleaningButtonEnabled
        {
            get => _startCleaningButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _startCleaningButtonEnabled, value);
        }

        private bool _addRemoveTemporaryAreaButtonEnabled = true;
        public bool AddRemoveTemporaryAreaButtonEnabled
        {
            get => _addRemoveTemporaryAreaButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _addRemoveTemporaryAreaButtonEnabled, value);
        }

        private bool _addRemoveTemporaryAreaButtonVisible = true;
        public bool AddRemoveTemporaryAreaButtonVisible
        {
            get => _addRemoveTemporaryAreaButtonVisible;
            set => this.RaiseAndSetIfChanged(ref _addRemoveTemporaryAreaButtonVisible, value);
        }

        public string AddRemoveOneTimeZoneButtonText
        {
            get => _addRemoveOneTimeZoneButtonText;
            set => this.RaiseAndSetIfChanged(ref _addRemoveOneTimeZoneButtonText, value);
        }

        /// <summary>
        /// Ids of areas whose wet/dry type conflicts with the robot's current configuration.
        /// UpdateState rebuilds this on every device update.
        /// </summary>
        private List<int> _incompatibleZoneIdList = new List<int>();

        public List<int> IncompatibleZoneIdList
        {
            get => _incompatibleZoneIdList;
            set => this.RaiseAndSetIfChanged(ref _incompatibleZoneIdList, value);
        }

        public WetDryConfiguration RobotWetDryConfig
        {
            get => _robotWetDryConfig;
            set => this.RaiseAndSetIfChanged(ref _robotWetDryConfig, value);
        }

        public ReactiveCommand<Unit, Unit> CloseCommand;
        public ReactiveCommand<Unit, Unit> AddRemoveTemporaryKeepInZoneCommand;
        public ReactiveCommand<Unit, Unit> StartCleaningCommand;


        /// <summary>
        /// _errorAlertBanner holds the latest offline banner built by UpdateBanner, and
        /// _wrongConfigBanner holds the latest configuration warning. Both are read when deciding
        /// which banner AlertBanner shows.
        /// </summary>
        private MessageBannerData _errorAlertBanner = new MessageBannerData();
        private MessageBannerData _wrongConfigBanner = new MessageBannerData();
        private MessageBannerData _alertBanner = new MessageBannerData();
        public MessageBannerData AlertBanner
        {
            get => _alertBanner;
            set => this.RaiseAndSetIfChanged(ref _alertBanner, value);
        }

        public MappingTargetedCleanPageViewModel(IAppStore store,  IThingsService thingsService, IProductController productController,
            IStringProvider stringProvider, IMappingDeviceUpdater mappingDeviceUpdater, IRandomGenerator randomGenerator, IAnalyticsService analyticsService)
        {
            _store = store;
            _thingsService = thingsService;
            _productController = productController;
            _stringProvider = stringProvider;
            _mappingDeviceUpdater = mappingDeviceUpdater;
            _randomGenerator = randomGenerator;
            _analyticsService = analyticsService;

            // TemporaryCleanAreas is still the empty list from its initializer at this point, so
            // this always picks the "add" text.
            AddRemoveOneTimeZoneButtonText = TemporaryCleanAreas.Count > 0 ? _stringProvider.GetString("remove_one_time_zone_button")
                : _stringProvider.GetString("add_a_one_time_zone_button");

            // UpdateState runs for every device emission on every subscription, including the
            // subscriptions made through IsDeviceConnectedObservable. That means
            // CurrentConnectedDevice is already set when UpdateBanner reads it.
            CurrentDeviceObservable = _thingsService.ThingObservable(productController.thingName)
                .Do(UpdateState);

            // DistinctUntilChanged lets the first value through and then only lets changes in
            // connection state through. The banner is rebuilt on first connect and on each flip,
            // not on every device update.
            IsDeviceConnectedObservable = CurrentDeviceObservable
                .Select(device => device.IsConnected)
                .DistinctUntilChanged()
                .Do(isConnected =>
                {
                    UpdateBanner();
                });

            CloseCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new CloseTargetedCleanPage());
            });

            // The button text acts as the add/remove mode. Removing needs the "remove" text and a
            // selected area that has a temporary id; in that case every one-time zone is dropped
            // and cleaning is disabled. With the "add" text, the command only asks for a
            // CleanAreaBoth area to be drawn, and AreaAdded later switches the text.
            AddRemoveTemporaryKeepInZoneCommand = ReactiveCommand.Create(() =>
            {
                var selectedTargetedCleaningArea =
                    SelectedAreas.Where(poly => MappingUtils.HasTemporaryAreaId(poly)).FirstOrDefault();

                if (AddRemoveOneTimeZoneButtonText.Equals(_stringProvider.GetString("remove_one_time_zone_button")) &&
                    selectedTargetedCleaningArea != null)
                {
                    TemporaryCleanAreas = new List<PolygonStamped>();
                    StartCleaningButtonEnabled = false;
                    AddRemoveOneTimeZoneButtonText = _stringProvider.GetString("add_a_one_time_zone_button");
                }
                else if (AddRemoveOneTimeZoneButtonText.Equals(_stringProvider.GetString("add_a_one_time_zone_button")))
                {
                    AddNewTemporaryArea = MappingTranslator.ROSAreaType.CleanAreaBoth;
                }          
            });

            // The clean is not started here. When the device is connected, the command only raises
            // the save flag, and the update is sent later from TemporaryAreaListSaved.
            StartCleaningCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                if (CurrentConnectedDevice.IsConnected)
                    SaveTemporaryAreaListData = true;
            });
        }

        /// <summary>
        /// Searches the both, dry and wet clean-area lists together for any polygon that has a
        /// temporary area id.
        /// </summary>
        private bool TempZoneExistsInAreaListData()
        {
            PolygonStamped tempArea =  AreaListData.CleanAreaBothPolygonsStamped.Concat(AreaListData.CleanAreaDryPolygonsStamped)
                .Concat(AreaListData.CleanAreaWetPolygonsStamped).Where(poly => MappingUtils.HasTemporaryAreaId(poly)).FirstOrDefault();
            return tempArea != null;
        }
        public void Initialize(MapUpdateData mapUpdateData, MapLocationData dockLocationData, MapLocationData robotLocationData, MapAreaListData areaListData, string mapID)
        {
            MapUpdateData = mapUpdateData;
            DockLocationData = dockLocationData;
            RobotLocationData = robotLocationData;
            AreaListData = areaListData;
            // If the map already contains a temporary zone, the add/remove button is hidden so a
            // second one can't be added. An analytics event records the duplicate.
            AddRemoveTemporaryAreaButtonVisible = !TempZoneExistsInAreaListData();
            if (!AddRemoveTemporaryAreaButtonVisible)
            {
                _analyticsService.TrackEvent(AnalyticsConstants.Mapping.PageName, AnalyticsConstants.Mapping.DuplicateTemporaryZonesFound);
            }
            _mapID = mapID;
        }

        /// <summary>
        /// Only the three clean-area types switch the button to "remove". The keep-in, keep-out and
        /// exclude types leave the text as it is. Every call resets the pending area type.
        /// </summary>
        public void AreaAdded(MappingTranslator.ROSAreaType areaAdded)
        {
            switch (areaAdded)
            {
                case MappingTranslator.ROSAreaType.CleanAreaWet:
                case MappingTranslator.ROSAreaType.CleanAreaDry:
                case MappingTranslator.ROSAreaType.CleanAreaBoth:
                    AddRemoveOneTimeZoneButtonText = _stringProvider.GetString("remove_one_time_zone_button");
                    break;
                case MappingTranslator.ROSAreaType.OtherKeepIn:
                case MappingTranslator.ROSAreaType.OtherKeepOut:
                case MappingTranslator.ROSAreaType.OtherKeepOutAreaBoth:
                case MappingTranslator.ROSAreaType.OtherKeepOutDry:
                case MappingTranslator.ROSAreaType.OtherKeepOutWet:
                case MappingTranslator.ROSAreaType.ExcludeTargetCleanArea:
                    break;
            }
            AddNewTemporaryArea = MappingTranslator.ROSAreaType.AreaTypeMin;
        }

        /// <summary>
        /// Example: selecting a temporary zone shows "remove" with the button enabled. Selecting a
        /// normal zone, or nothing, shows "add", and the button is enabled only while
        /// TemporaryCleanAreas holds no polygon with a temporary id.
        /// </summary>
        private void UpdateAddRemoveButtonState(PolygonStamped selectedArea)
        {
            if (selectedArea != null && MappingUtils.HasTemporaryAreaId(selectedArea))
            {
                AddRemoveOneTimeZoneButtonText = _stringProvider.GetString("remove_one_time_zone_button");
                AddRemoveTemporaryAreaButtonEnabled = true;
            }
            else
            {
                AddRemoveOneTimeZoneButtonText = _stringProvider.GetString("add_a_one_time_zone_button");
                AddRemoveTemporaryAreaButtonEnabled =
                    TemporaryCleanAreas.Where(poly => MappingUtils.HasTemporaryAreaId(poly)).Count() == 0;
            }
        }

        /// <summary>
        /// Start is enabled as soon as at least one area is selected. Only the first selected area
        /// decides the add/remove button state.
        /// </summary>
        public void AreasSelected(List<PolygonStamped> selectedAreas)
        {
            SelectedAreas = selectedAreas;
            StartCleaningButtonEnabled = selectedAreas.Count > 0;
            UpdateAddRemoveButtonState(SelectedAreas.FirstOrDefault());
        }

        public void TemporaryAreaListSaved()
        {
            SaveTemporaryAreaListData = false;
            StartTemporaryClean();
        }

        private void StartTemporaryClean()
        {
            // containStandardCleanZone is true when some selected area has the same Frame_id as
            // the first one-time zone. For example, a one-time zone with frame "a" and a selection
            // that includes an area with frame "a" gives true. With no one-time zone, it is false.
            var temporaryCleanArea = TemporaryCleanAreas.FirstOrDefault();
            var containStandardCleanZone = temporaryCleanArea != null && SelectedAreas.Where(area => area.Header.Frame_id == temporaryCleanArea.Header.Frame_id).Count() > 0;

            try
            {
                // Sends the area list, the map id stored by Initialize, a fresh random int from
                // the generator and the selection to the device updater.
                _mappingDeviceUpdater.UpdateTargetedCleaningZone(_productController.thingName, AreaListData, _mapID, _randomGenerator.GetRandomInt(),
                    containStandardCleanZone, SelectedAreas);
                // The page is closed only if the update call returns without throwing. If it
                // throws, the error is logged and the page stays open.
                _store.Dispatch(new CloseTargetedCleanPage());
            }
            catch (Exception ex)
            {
                StructuredLogger.Error(string.Format("Unable to update robot with a targeted cleaning area: {0}", ex));
            }
        }

        /// <summary>
        /// When the robot is offline, this builds a red error banner with a title and body taken
        /// from the device's model number and error code. If the offline string comes back empty,
        /// the default banner is shown instead. When the robot is online, a visible
        /// wrong-configuration warning is shown, otherwise the empty banner. In both cases
        /// _errorAlertBanner is updated, so CheckZoneConfiguration can tell whether the offline
        /// error is showing.
        /// </summary>
        public void UpdateBanner()
        {
            MessageBannerData tempAlertBanner = new MessageBannerData();
            if(!_currentConnectedDevice.IsConnected)
            {
                var errorMessage = _stringProvider.GetString("mapping_device_offline");
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    tempAlertBanner.BannerColor = ObroriaColor.Red;
                    tempAlertBanner.IsVisible = true;
                    tempAlertBanner.BannerMessage = errorMessage;
                    tempAlertBanner.MessageBannerDataType = MessageBannerDataType.Error;
                    tempAlertBanner.BannerModalTitle = _stringProvider.GetErrorCodeTitleText(_currentConnectedDevice.BaseModelNumber,
                        _currentConnectedDevice.ErrorCode);
                    tempAlertBanner.BannerModalBody = _stringProvider.GetErrorCodeMessage(_currentConnectedDevice.BaseModelNumber,
                        _currentConnectedDevice.ErrorCode);
                }
                AlertBanner = tempAlertBanner;
            }
            else
            {
                AlertBanner = _wrongConfigBanner.IsVisible ? _wrongConfigBanner : tempAlertBanner;
            }
            _errorAlertBanner = tempAlertBanner;
        }

        /// <summary>
        /// For an incompatible zone, the warning is shown only when the robot is connected, no
        /// offline error is visible and the configuration is known. Otherwise nothing changes and
        /// any earlier warning stays. For a compatible zone, the warning is cleared and AlertBanner
        /// falls back to the error banner if it is visible, otherwise to an empty one.
        /// </summary>
        public void CheckZoneConfiguration(bool zoneIsIncompatible)
        {
            MessageBannerData tempWrongConfigBanner = new MessageBannerData();
            if (zoneIsIncompatible)
            {
                if (_currentConnectedDevice.IsConnected && !_errorAlertBanner.IsVisible && RobotWetDryConfig != WetDryConfiguration.Unknown) 
                {
                    // A robot in wet mode gets the "dry" message because the conflicting zones are
                    // dry ones, and the reverse applies in dry mode.
                    var wrongConfigErrorMessage = RobotWetDryConfig == WetDryConfiguration.WetMode ?
                    "clean_bad_configuration_dry" : "clean_bad_configuration_wet";
                    var errorMessage = _stringProvider.GetString(wrongConfigErrorMessage);

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        tempWrongConfigBanner.BannerColor = ObroriaColor.AlertOrange;
                        tempWrongConfigBanner.IsVisible = true;
                        tempWrongConfigBanner.BannerMessage = errorMessage;
                        tempWrongConfigBanner.MessageBannerDataType = MessageBannerDataType.NonDismissableWarning;
                        _wrongConfigBanner = tempWrongConfigBanner;
                        AlertBanner = tempWrongConfigBanner;
                    }
                }
            }
            else
            {
                AlertBanner = _errorAlertBanner.IsVisible ? _errorAlertBanner : tempWrongConfigBanner;
                _wrongConfigBanner = tempWrongConfigBanner;
            }
        }

        /// <summary>
        /// A clean tank takes priority over the dirt bin. With a tank the robot is in wet mode and
        /// the dry zones are incompatible. With only a dirt bin it is in dry mode and the wet zones
        /// are incompatible. With neither, the configuration is Unknown, the mode text is empty and
        /// the list stays empty.
        /// </summary>
        private void UpdateState(ConnectedDevice device)
        {
            CurrentConnectedDevice = device;
            WetModeIconVisible = device.CleanTankPresent;
            WetDryModeDisplay = string.Empty;
            List<int> incompatibleZonesId = new List<int>();
            WetDryConfiguration robotConfig = WetDryConfiguration.Unknown;
            if (device.CleanTankPresent)
            {
                WetModeIconVisible = true;
                robotConfig = WetDryConfiguration.WetMode;
                WetDryModeDisplay = _stringProvider.GetString("spinwave_mode_wet");
                // If Initialize has not set AreaListData yet, the null-conditional makes the list
                // null rather than empty.
                incompatibleZonesId = AreaListData?.CleanAreaDryPolygonsStamped.Select(zone => MappingUtils.GetAreaId(zone.Header.Frame_id)).ToList();
            }
            else if (device.DirtBinPresent)
            {
                robotConfig = WetDryConfiguration.DryMode;
                WetDryModeDisplay = _stringProvider.GetString("spinwave_mode_dry");
                incompatibleZonesId = AreaListData?.CleanAreaWetPolygonsStamped.Select(zone => MappingUtils.GetAreaId(zone.Header.Frame_id)).ToList();
            }

            // A visible warning was built for the old configuration, so it is cleared when the
            // configuration changes. The new configuration is stored before CheckZoneConfiguration
            // runs.
            if (_wrongConfigBanner.IsVisible && robotConfig != RobotWetDryConfig)
            {
                RobotWetDryConfig = robotConfig;
                CheckZoneConfiguration(false);
            }
            else
            {
                RobotWetDryConfig = robotConfig;
            }

            // Assigned last, after RobotWetDryConfig, so both describe the same device update.
            IncompatibleZoneIdList = incompatibleZonesId;
        }
    }
}
