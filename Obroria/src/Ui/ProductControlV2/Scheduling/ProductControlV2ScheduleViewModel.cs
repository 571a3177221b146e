/*
 * Turns one robot's recurring cleanings into schedule rows for display, and disables schedules
 * whose map zone has gone. The device stream is combined with ZoneRemovedList, and each emission
 * rebuilds the rows: each cleaning is mapped to a ProductSchedule, rows that overlap in time are
 * flagged as conflicts, then times are formatted and colours set. The map stream runs only while
 * the robot is neither cleaning nor docking. It gathers the map's cleaning polygons, disables zone
 * schedules that no longer match, and writes their ids to ZoneRemovedList, which makes the device
 * stream emit again so those rows show ZoneRemoved. The commands dispatch store actions that add,
 * edit or toggle schedules, or show the alert banner.
 */
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ProductControl;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Services.Logging.Interfaces;
using Obroria.Utils;
using Obroria.Utils.Mapping;
using ReactiveUI;
using StructuredLogging;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static StructuredLogging.StructuredLog;


namespace Obroria.Ui.ProductControlV2.Scheduling
{
    public class ProductControlV2ScheduleViewModel : ReactiveObject
    {
        private IStringProvider _stringProvider;
        private ICultureService _cultureService;
        private DateUtilsInterface _dateUtilsInterface;
        private IMappingDeviceUpdater _mappingDeviceUpdater;
        private readonly IThingsService _thingsService;
        /// <summary>
        /// Only its thingName is used here, to choose which device's thing and map streams are
        /// watched and which device to fetch as a fallback.
        /// </summary>
        private readonly IProductController _productController;
        public ReactiveCommand<Unit, Unit> AddScheduleCommand;
        public ReactiveCommand<Unit, Unit> AlertBannerCommand;
        public ReactiveCommand<ProductSchedule, Unit> EditScheduleCommand;
        /// <summary>
        /// Receives a row whose Enabled already holds the new state and copies it onto the device's
        /// matching cleaning before sending.
        /// </summary>
        public ReactiveCommand<ProductSchedule, Unit> ScheduleToggledCommand;
        /// <summary>
        /// Polygons of the current map's cleaning areas and spots, rebuilt on each accepted map
        /// update and searched by UpdateScheduleIfZoneDeleted.
        /// </summary>
        private List<PolygonStamped> _cleanAreas;
        /// <summary>
        /// Last map message taken from the map stream; its MapId is compared with each schedule's
        /// MapId.
        /// </summary>
        private MappingMessage _mapData;
        private ConnectedDevice _currentConnectedDevice;
        private bool _scheduleListIsVisible;
        private bool _scheduleConflictIsVisible;
        private List<ProductSchedule> _scheduledCleanings;
        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; }
        public IObservable<Dictionary<string, MappingMessage>> MapObservable { get; }

        /// <summary>
        /// Setting this triggers CombineLatest, so the device handler runs again and MapSchedule
        /// marks these ids as ZoneRemoved. The map handler assigns a new list each time, and
        /// RaiseAndSetIfChanged compares lists by reference, so every accepted map update raises a
        /// change even when the ids are the same.
        /// </summary>
        public List<string> ZoneRemovedList
        {
            get { return _zoneRemovedList; }
            set { this.RaiseAndSetIfChanged(ref _zoneRemovedList, value); }
        }

        /// <summary>
        /// False while the rows are being rebuilt; ScheduleToggledCommand sends nothing while it is
        /// false.
        /// </summary>
        private bool toggleEnabled = true;

        public ConnectedDevice CurrentConnectedDevice
        {
            get { return _currentConnectedDevice; }
            set { this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value); }
        }

        public bool ScheduleListIsVisible
        {
            get { return _scheduleListIsVisible; }
            set { this.RaiseAndSetIfChanged(ref _scheduleListIsVisible, value); }
        }

        public bool ScheduleConflictIsVisible
        {
            get { return _scheduleConflictIsVisible; }
            set { this.RaiseAndSetIfChanged(ref _scheduleConflictIsVisible, value); }
        }

        public List<ProductSchedule> ScheduledCleanings
        {
            get { return _scheduledCleanings; }
            set { this.RaiseAndSetIfChanged(ref _scheduledCleanings, value); }
        }

        /// <summary>
        /// Picks the fan icons and fan text; stays IconPet until a device arrives, and also when
        /// the device reports no product type.
        /// </summary>
        ModelType _currentModelType = ModelType.IconPet; 

        /// <summary>
        /// Each schedule id mapped to its Enabled state at the last rebuild. It is replaced with a
        /// new dictionary on each rebuild, not cleared.
        /// </summary>
        public Dictionary<string, bool> ToggleItemTrackingList { get; set; }

        private List<string> _zoneRemovedList = new List<string>();

        public ProductControlV2ScheduleViewModel(IAppStore store, DateUtilsInterface dateUtilsInterface, ICultureService cultureService, IThingsService thingsService, IStringProvider stringProvider, IProductController productController, IMappingDeviceUpdater mappingDeviceUpdater)
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _dateUtilsInterface = dateUtilsInterface;
            _thingsService = thingsService;
            _productController = productController;
            _mappingDeviceUpdater = mappingDeviceUpdater;
            // Emits once both sources have a value; WhenAnyValue yields the current list at once,
            // so the first device is enough. The selector updates view state as a side effect and
            // passes the device through unchanged, null included.
            ConnectedDeviceObservable = _thingsService.ThingObservable(_productController.thingName).CombineLatest(this.WhenAnyValue(vm => vm.ZoneRemovedList),
                (device, scheduleIds) =>
                {

                    if (device != null)
                    {
                        CurrentConnectedDevice = device;
                        _currentModelType = CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.IconPet;

                        // With no Cleanings dictionary, the previous rows and visibility flags
                        // stay as they were.
                        if (device.Cleanings != null)
                        {
                            toggleEnabled = false;
                            ToggleItemTrackingList = new Dictionary<string, bool>();

                            var scheduledCleanings = new List<ProductSchedule>();
                            foreach (var pair in device.Cleanings)
                            {
                                var schedule = MapSchedule(pair.Key, pair.Value);
                                scheduledCleanings.Add(schedule);
                            }

                            // A null cleaning maps to a null row, and those rows are dropped here
                            // before the conflict check and formatting.
                            scheduledCleanings = scheduledCleanings.Where(sc => sc != null).ToList();

                            // Runs before the loop below because that loop replaces CleanTime with
                            // a display format, while the check parses the device's raw time.
                            CheckSchedulesForConflicts(scheduledCleanings);

                            foreach (var item in scheduledCleanings)
                            {                              
                                // A start time that cannot be read is shown as the device reported it.
                                if (DateTime.TryParse(item.CleanTime, out var cleanTime))
                                {
                                    item.CleanTime = cleanTime.ToString(_dateUtilsInterface.GetDeviceTimeFormat());
                                }
                                item.TextColor = item.Enabled ? Color.White : ObroriaColor.InactiveWhite;
                                // Ids come from dictionary keys, so Add cannot meet a duplicate.
                                ToggleItemTrackingList.Add(item.Id, item.Enabled);
                            }

                            ScheduledCleanings = scheduledCleanings;
                            ScheduleListIsVisible = scheduledCleanings.Count > 0;
                            ScheduleConflictIsVisible = scheduledCleanings.Any(sc => sc.HasConflict);
                            toggleEnabled = true;
                        }
                    }

                    return device;
                });

            // Only the first key of each mapping dictionary is used.
            MapObservable = _thingsService.MappingDictionaryObservable(_productController.thingName).Compact().Do(data =>
            {
                var key = data.Keys.FirstOrDefault();

                if (CurrentConnectedDevice == null)
                {
                    CurrentConnectedDevice = _thingsService.GetThing(_productController.thingName);
                }

                // Map updates are skipped while the robot cleans or docks. A null
                // CurrentConnectedDevice passes both checks.
                if (key != null
                    && CurrentConnectedDevice?.OperationMode != OperationStatusType.Cleaning
                    && CurrentConnectedDevice?.OperationMode != OperationStatusType.Docking)
                {
                    _mapData = data[key];

                    // Without area-list or map-update data the area list is empty, so every zone
                    // schedule below fails the area match and is disabled.
                    if (_mapData?.AreaListData != null && _mapData?.MapUpdateData != null)
                    {
                        var areaList = _mapData.AreaListData;
                        _cleanAreas = areaList.CleanAreaBothPolygonsStamped
                            .Concat(areaList.CleanAreaDryPolygonsStamped)
                            .Concat(areaList.CleanAreaWetPolygonsStamped)
                            .Concat(areaList.CleanSpotPolygonsStamped)
                            .Concat(areaList.CleanAreaBothPolygonsStamped)
                            .ToList();
                    }
                    else
                    {
                        _cleanAreas = new List<PolygonStamped>();
                    }

                    Dictionary<string, RecurringCleaning> cleanings = new Dictionary<string, RecurringCleaning>();

                    foreach (var scheduledClean in CurrentConnectedDevice?.Cleanings ?? Enumerable.Empty<KeyValuePair<string, RecurringCleaning>>())
                    {
                        // Only schedules with a map id and a positive area id are checked; all
                        // others are left untouched here.
                        if (!string.IsNullOrEmpty(scheduledClean.Value?.MapId) && scheduledClean.Value?.AreaId > 0)
                        {
                            cleanings[scheduledClean.Key] = scheduledClean.Value;
                        }
                    }

                    List<string> updateScheduleList = new List<string>();

                    foreach (var scheduledClean in cleanings)
                    {
                        var wasUpdated = UpdateScheduleIfZoneDeleted(scheduledClean.Value, scheduledClean.Key);

                        if (wasUpdated)
                        {
                            updateScheduleList.Add(scheduledClean.Key);
                        }
                    }

                    // Holds only the ids found in this pass, so ids from earlier passes that now
                    // match are dropped.
                    ZoneRemovedList = updateScheduleList;
                }
            });

            AlertBannerCommand = ReactiveCommand.Create(() => { store.Dispatch(new ShowScheduleAlert()); });

            EditScheduleCommand = ReactiveCommand.CreateFromTask<ProductSchedule, Unit>((schedule, _) =>
            {
                // Throws KeyNotFoundException if the row's id is no longer in the device's
                // Cleanings, which stops the dispatch.
                RecurringCleaning recurringCleaning = CurrentConnectedDevice.Cleanings[schedule.Id];

                store.Dispatch(new EditSchedule(CurrentConnectedDevice.ThingName, schedule.Id));

                return Task.FromResult(Unit.Default);
            });

            AddScheduleCommand = ReactiveCommand.Create(() =>
            {
                // CurrentConnectedDevice is dereferenced, so this throws if no device has arrived
                // yet.
                store.Dispatch(new AddSchedule(CurrentConnectedDevice.ThingName));

            });

            ScheduleToggledCommand = ReactiveCommand.CreateFromTask<ProductSchedule>(schedule =>
            {
                if (toggleEnabled)
                {
                    var schedulesList = CurrentConnectedDevice.Cleanings[schedule.Id];

                    // Changes the device's own RecurringCleaning in place, then sends the whole
                    // Cleanings dictionary, not just this entry.
                    schedulesList.Enabled = schedule.Enabled;
                    UpdateDeviceSchedule.ScheduleUpdate userConfigData = new UpdateDeviceSchedule.ScheduleUpdate
                    {
                        userConfig = new UpdateDeviceSchedule.ScheduleToUpdate
                        {
                            schedule = CurrentConnectedDevice.Cleanings
                        }
                    };

                    store.Dispatch(new UpdateDeviceSchedule(userConfigData, CurrentConnectedDevice.ThingName));
                }

                return Task.FromResult(Unit.Default);
            });
        }

        /// <summary>
        /// Flags each enabled row whose start lies under 3 minutes from another enabled row on a
        /// shared weekday. For example, 08:00 Mon/Wed and 08:02 Wed/Fri are 2 minutes apart, so
        /// each gets DaysWithConflicts [Wed] and HasConflict true; 08:03 would not conflict.
        /// Disabled rows are not reset.
        /// </summary>
        private void CheckSchedulesForConflicts(List<ProductSchedule> scheduledCleanings)
        {
            foreach (var item in scheduledCleanings)
            {
                if (item != null && item.Enabled)
                {
                    // If parsing fails, time1 is TimeSpan.Zero, so the row is compared as
                    // midnight.
                    var cleanTime1 = TimeSpan.TryParse(item.CleanTime, out TimeSpan time1);
                    var otherSchedules = scheduledCleanings.Where(sc => sc != item && sc.Enabled == true);

                    item.DaysWithConflicts = null;
                    item.HasConflict = false;

                    foreach (var other in otherSchedules)
                    {
                        var cleanTime2 = TimeSpan.TryParse(other.CleanTime, out TimeSpan time2);
                        TimeSpan difference = time1 - time2;
                        // Duration makes the gap absolute; there is no wrap past midnight, so
                        // 23:59 and 00:01 are 1438 minutes apart.
                        difference = difference.Duration();                        

                        if (difference.TotalMinutes < 3)
                        {
                            var daysWithConflicts = item.DaysOfWeek.Where(s => other.DaysOfWeek.Contains(s));
                            // Union adds days from each conflicting schedule without repeating a
                            // day.
                            item.DaysWithConflicts = (item.DaysWithConflicts ?? new List<string>()).Union(daysWithConflicts).ToList();
                            item.HasConflict = item.DaysWithConflicts != null && item.DaysWithConflicts.Count > 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one display row from a device cleaning; a null cleaning gives null. ZoneRemoved
        /// comes from the list as it stands when the device handler runs.
        /// </summary>
        private ProductSchedule MapSchedule(string id, RecurringCleaning cleaning) => cleaning is null
            ? null
            : new ProductSchedule
            {
                Id = id,
                Name = cleaning.ScheduleName,
                Days = DateUtils.ConvertDaysToString(cleaning.DaysOfWeek, _cultureService),
                DaysOfWeek = cleaning.DaysOfWeek,
                CleanTime = cleaning.StartTime,
                FanModeIconPath = ImageSource.FromFile(GetFanSpeedIconFileName(cleaning.FanSpeed.Value, _currentModelType)),
                FanSpeed = DurableSettingsUtils.GetFanSpeedText(cleaning.FanSpeed.Value, _currentModelType, _stringProvider),
                MapSelection = _stringProvider.GetString(DurableSettingsUtils.GetMapSelectionTextToken(cleaning.AreaId))?.ToUpper(),
                ZoneRemoved = ZoneRemovedList.Contains(id),
                Enabled = cleaning.Enabled
            };

        /// <summary>
        /// SpinWave2 models get their own icon set; every other model uses the white mode icons,
        /// and an unknown speed uses the normal icon.
        /// </summary>
        private string GetFanSpeedIconFileName(FanSpeedType fanSpeed, ModelType modelType)
        {
            switch (fanSpeed)
            {
                case FanSpeedType.Low: return modelType == ModelType.SpinWave2 ? "ic_mode_dryorwet_low" : "icon_white_mode_normal";
                case FanSpeedType.Mid: return modelType == ModelType.SpinWave2 ? "ic_mode_dryorwet_mid" : "icon_white_mode_medium_icon_pet";
                case FanSpeedType.High: return modelType == ModelType.SpinWave2 ? "ic_mode_dryorwet_max" : "icon_white_mode_turbo";
                default: return "icon_white_mode_normal";
            }
        }

        /// <summary>
        /// Returns true when the cleaning's map differs from _mapData or its area id is not among
        /// the _cleanAreas frame ids. In that case an enabled cleaning is disabled in place and
        /// sent through the mapping updater; an already disabled one still returns true but sends
        /// nothing.
        /// </summary>
        public bool UpdateScheduleIfZoneDeleted(RecurringCleaning cleaning, string cleaningId)
        {
            bool shouldDisableSchedule = false;
            // With no map data yet, _mapData?.MapId is null and never equals the non-empty MapId
            // that callers pass in, so the schedule counts as removed.
            if (_mapData?.MapId != cleaning.MapId || !_cleanAreas.Where(area => MappingUtils.GetAreaId(area.Header.Frame_id) == cleaning.AreaId).Any())
            {
                shouldDisableSchedule = true;
                if (cleaning.Enabled)
                {
                    StructuredLogger.Debug($"Disabling schedule that contained a removed zone. Schedule Id: {cleaningId}");
                    cleaning.Enabled = false;

                    _mappingDeviceUpdater.UpdateSchedule(cleaningId, CurrentConnectedDevice.ThingName, cleaning);
                }
            }

            return shouldDisableSchedule;
        }
    }
}
