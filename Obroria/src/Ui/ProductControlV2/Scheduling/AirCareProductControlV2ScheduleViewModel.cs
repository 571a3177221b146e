/*
 * Turns the connected air purifier's recurring cleanings into display rows and sends schedule add,
 * edit, toggle and alert requests to the app store. The constructor builds an observable over the
 * device for the controller's thing name. Its side effect runs only while the observable is
 * subscribed. On each non-null device that has cleanings, it maps each cleaning to a
 * ProductSchedule, drops null results and marks time conflicts. It then reformats times, sets
 * colours and publishes the list and flags. The commands read CurrentConnectedDevice, so they
 * expect at least one device to have arrived.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.RobotCore;
using System;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ProductControl;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace Obroria.Ui.ProductControlV2.Scheduling
{
    public class AirCareProductControlV2ScheduleViewModel : ReactiveObject
    {
        /// <summary>
        /// Turned off while the list is being rebuilt so that ScheduleToggledCommand ignores
        /// toggles arriving then; turned back on once ScheduledCleanings and the flags are set.
        /// </summary>
        bool toggleEnabled = true;
        IStringProvider _stringProvider;
        IAnalyticsService _analyticsService;
        ICultureService _cultureService;
        DateUtilsInterface _dateUtilsInterface;
        readonly IThingsService _thingsService;
        readonly IProductController _productController;
        /// <summary>
        /// Falls back to Air320 until a device arrives, and again whenever the device has no
        /// product type or model type.
        /// </summary>
        ModelType _currentModelType = ModelType.Air320;

        public AirCareProductControlV2ScheduleViewModel(IAppStore store, DateUtilsInterface dateUtilsInterface, ICultureService cultureService, IThingsService thingsService, IStringProvider stringProvider, IAnalyticsService analyticsService, IProductController productController)
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _dateUtilsInterface = dateUtilsInterface;
            _thingsService = thingsService;
            _analyticsService = analyticsService;
            _productController = productController;

            ConnectedDeviceObservable = _thingsService.ThingObservable(_productController.thingName).Do(device =>
            {
                if (device != null)
                {
                    CurrentConnectedDevice = device;
                    // Cleanings, not just the device, must be present for the list to rebuild; a
                    // device without them updates only CurrentConnectedDevice and the model type.
                    _currentModelType = CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.Air320;
                    if (CurrentConnectedDevice.Cleanings != null)
                    {
                        toggleEnabled = false;
                        ToggleItemTrackingList = new Dictionary<string, bool>();
                        var scheduledCleanings = new List<ProductSchedule>();
                        foreach (var cleaning in CurrentConnectedDevice.Cleanings)
                        {
                            scheduledCleanings.Add(MapSchedule(cleaning.Key, cleaning.Value));
                        }
                        //Remove null entries.
                        scheduledCleanings = scheduledCleanings.Where(sc => sc != null).ToList();

                        // Conflict detection must run before the loop below, because it reads
                        // CleanTime as a TimeSpan such as "08:00", and the loop rewrites CleanTime
                        // into the device's display format, which TimeSpan parsing may no longer
                        // read.
                        CheckSchedulesForConflicts(scheduledCleanings);
                        
                        foreach (var schedule in scheduledCleanings)
                        {
                            // A start time that cannot be read is shown as the device reported it.
                            if (DateTime.TryParse(schedule.CleanTime, out var cleanTime))
                            {
                                schedule.CleanTime = cleanTime.ToString(_dateUtilsInterface.GetDeviceTimeFormat());
                            }
                            // Disabled schedules are drawn in the inactive colour; the same
                            // Enabled value seeds the per-Id toggle tracking entry.
                            schedule.TextColor = schedule.Enabled ? Color.White : ObroriaColor.InactiveWhite;

                            ToggleItemTrackingList.Add(schedule.Id, schedule.Enabled);
                        }
                        ScheduledCleanings = scheduledCleanings;
                        ScheduleListIsVisible = scheduledCleanings.Count > 0;
                        // The conflict banner shows if any single schedule has a conflict on at
                        // least one shared day.
                        ScheduleConflictIsVisible = ScheduledCleanings.Any(sc => sc.HasConflict);
                        toggleEnabled = true;
                        _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.AirSchedulePage, AnalyticsConstants.ProductControl.AirSchedulePage);
                    }
                }
            });

            AlertBannerCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new ShowScheduleAlert());
            });

            EditScheduleCommand = ReactiveCommand.CreateFromTask<ProductSchedule, Unit>((schedule, _) =>
            {
                // Looks the schedule up by Id in the device's cleanings; the dispatched action
                // carries only the thing name and the Id.
                var currentSchedule = CurrentConnectedDevice.Cleanings[schedule.Id];
                store.Dispatch(new EditSchedule(CurrentConnectedDevice.ThingName, schedule.Id){ProductFamily = ProductFamily.AirPurifier});
                return Task.FromResult(Unit.Default);
            });

            AddScheduleCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new AddSchedule(CurrentConnectedDevice.ThingName){ProductFamily = ProductFamily.AirPurifier});
            });

            ScheduleToggledCommand = ReactiveCommand.CreateFromTask<ProductSchedule>(schedule =>
            {
                // A toggle is acted on only when no rebuild is in progress.
                if (toggleEnabled)
                {
                    var currentSchedule = CurrentConnectedDevice.Cleanings[schedule.Id];
                    // Writes the new state into the device's own cleaning entry. The whole
                    // Cleanings dictionary, not just the changed entry, is then sent as the
                    // schedule in the update.
                    currentSchedule.Enabled = schedule.Enabled;
                    var scheduleUpdate = new UpdateDeviceSchedule.ScheduleUpdate
                    {
                        userConfig = new UpdateDeviceSchedule.ScheduleToUpdate
                        {
                            schedule = CurrentConnectedDevice.Cleanings
                        }
                    };
                    store.Dispatch(new UpdateDeviceSchedule(scheduleUpdate, CurrentConnectedDevice.ThingName));
                }

                return Task.FromResult(Unit.Default);
            });
        }

        /// <summary>
        /// Compares every enabled schedule with every other enabled schedule and sets HasConflict
        /// and DaysWithConflicts on the first of each pair. Nulls must already be removed, since
        /// the inner filter reads Enabled without a null check. A disabled schedule keeps whatever
        /// conflict values it already had.
        /// </summary>
        private void CheckSchedulesForConflicts(List<ProductSchedule> scheduledCleanings)
        {
            foreach (var schedule in scheduledCleanings)
            {
                if (schedule != null && schedule.Enabled)
                {
                    // A time that fails to parse leaves TimeSpan.Zero, so it is compared as
                    // midnight.
                    TimeSpan.TryParse(schedule.CleanTime, out var scheduleTime);

                    // Cleared before the inner loop so that conflicts from an earlier pass do not
                    // carry over; each matching pair then adds its shared days.
                    schedule.DaysWithConflicts = null;
                    schedule.HasConflict = false;

                    var enabledSchedules = scheduledCleanings.Where(sc => sc != schedule && sc.Enabled);
                    foreach (var enabledSchedule in enabledSchedules)
                    {
                        TimeSpan.TryParse(enabledSchedule.CleanTime, out var enabledScheduleTime);

                        TimeSpan difference = scheduleTime - enabledScheduleTime;
                        difference = difference.Duration();

                        // Times closer than three minutes in either direction conflict: 08:00
                        // against 08:02 differs by 2 minutes and conflicts, while 08:00 against
                        // 08:03 differs by exactly 3 and does not.
                        if (difference.TotalMinutes < 3)
                        {
                            // Only days present in both schedules count. Two close times with no
                            // shared day add nothing, and HasConflict stays false unless some
                            // other pair shares a day.
                            var conflictDays = schedule.DaysOfWeek
                                .Where(s => enabledSchedule.DaysOfWeek.Contains(s));
                            // Union merges days found through several other schedules without
                            // repeating a day.
                            schedule.DaysWithConflicts = (schedule.DaysWithConflicts ?? new List<string>())
                                .Union(conflictDays)
                                .ToList();
                            schedule.HasConflict = schedule.DaysWithConflicts != null && schedule.DaysWithConflicts.Count > 0;
                            // One analytics event is logged for each close pair found, even when
                            // the pair shares no day.
                            _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.AirSchedulePage, AnalyticsConstants.ProductControl.AirSchedulePageConflict);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the display row for one cleaning and returns null for a null cleaning, which the
        /// caller filters out.
        /// </summary>
        private ProductSchedule MapSchedule(string id, RecurringCleaning cleaning)
        {
            if (cleaning != null)
            {
                // Missing fan speed and display settings are written back into the device's
                // cleaning as Auto, so later updates sent from the Cleanings dictionary carry
                // these defaults.
                if (!cleaning.AirFanSpeed.HasValue)
                {
                    cleaning.AirFanSpeed = AirFanPowerLevel.Auto;
                }

                if (!cleaning.Display.HasValue)
                {
                    cleaning.Display = DisplayIntensity.Auto;
                }
                return new ProductSchedule
                {
                    Id = id,
                    Name = cleaning.ScheduleName,
                    Days = DateUtils.ConvertDaysToString(cleaning.DaysOfWeek, _cultureService),
                    DaysOfWeek = cleaning.DaysOfWeek,
                    CleanTime = cleaning.StartTime,
                    On = (bool)(cleaning.On ?? true),
                    AirFanSpeed = AirCareConnectedDevice.FanPowerLevelToString((AirFanPowerLevel)cleaning.AirFanSpeed, _stringProvider),
                    Display = _stringProvider.GetString("display_intensity_" + ((DisplayIntensity)cleaning.Display).GetEnumMemberValue()),
                    DisplayLightingIntensity = (DisplayIntensity)cleaning.Display == DisplayIntensity.Auto ? "icon_white_nightmode_on" : "icon_white_nightmode_off",
                    Enabled = cleaning.Enabled,
                    AirScheduleType = cleaning.On == true ? _stringProvider.GetString("air_sched_on_string") : _stringProvider.GetString("air_sched_off_string")
                };
            }
            else
            {
                //Should never get here, but it protects against someone adding null objects to the cleanings list.
                return null;
            }
        }

        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; }

        ConnectedDevice _currentConnectedDevice;
        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        bool _scheduleListIsVisible;
        public bool ScheduleListIsVisible
        {
            get => _scheduleListIsVisible;
            set => this.RaiseAndSetIfChanged(ref _scheduleListIsVisible, value);
        }

        private bool _scheduleOn;
        public bool ScheduleOn
        {
            get => _scheduleOn;
            set => this.RaiseAndSetIfChanged(ref _scheduleOn, value);
        }

        bool _scheduleConflictIsVisible;
        public bool ScheduleConflictIsVisible
        {
            get => _scheduleConflictIsVisible;
            set => this.RaiseAndSetIfChanged(ref _scheduleConflictIsVisible, value);
        }

        private List<ProductSchedule> _scheduledCleanings;
        public List<ProductSchedule> ScheduledCleanings
        {
            get => _scheduledCleanings;
            set => this.RaiseAndSetIfChanged(ref _scheduledCleanings, value);
        }

        /// <summary>
        /// Holds the Enabled value of each listed schedule, keyed by schedule Id, and is replaced
        /// with a new dictionary on every rebuild.
        /// </summary>
        public Dictionary<string, bool> ToggleItemTrackingList { get; set; }

        public ReactiveCommand<Unit, Unit> AddScheduleCommand;
        public ReactiveCommand<Unit, Unit> AlertBannerCommand;
        public ReactiveCommand<ProductSchedule, Unit> EditScheduleCommand;
        public ReactiveCommand<ProductSchedule, Unit> ScheduleToggledCommand;
    }
}
