/*
 * Presents a device's recurring cleaning schedules as a bindable list and turns the user's actions
 * on that list into store dispatches. The constructor builds ConnectedDeviceObservable from the
 * things service. For each non-null device it emits, the cleanings are mapped through MapSchedule,
 * checked by CheckSchedulesForConflicts, reformatted for display and published to the bound
 * properties. Because Do only attaches a side effect, none of this runs until something subscribes
 * to ConnectedDeviceObservable. The commands read CurrentConnectedDevice, so they expect a device
 * to have been emitted first, and toggleEnabled is shared between the rebuild and
 * ScheduleToggledCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ProductControl;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class ProductControlScheduleViewModel : ReactiveObject
    {
        /// <summary>
        /// Filled once in the constructor and indexed by the numeric day strings in
        /// ConvertDaysToString.
        /// </summary>
        private string[] dayNames;
        private IStringProvider _stringProvider;
        private ICultureService _cultureService;
        private DateUtilsInterface _dateUtilsInterface;
        private readonly IThingsService _thingsService;
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> AddScheduleCommand;
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> AlertBannerCommand;
        public ReactiveCommand<ProductSchedule, System.Reactive.Unit> EditScheduleCommand;
        public ReactiveCommand<ProductSchedule, System.Reactive.Unit> ScheduleToggledCommand;
        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; }
        private ConnectedDevice _currentConnectedDevice;
        private bool _scheduleListIsVisible;
        private bool _scheduleConflictIsVisible;
        private List<ProductSchedule> _scheduledCleanings;
        /// <summary>
        /// Held false while the list is rebuilt from a device emission, so toggle commands raised
        /// while ScheduledCleanings is replaced do not dispatch updates.
        /// </summary>
        private bool toggleEnabled = true;
        /// <summary>
        /// Read once at construction from the static TranslateExtension provider rather than the
        /// injected _stringProvider; it is shown as the run time when a cleaning lasts exactly 120.
        /// </summary>
        private string CleanDurationMaxText = TranslateExtension.StringProviderService.GetString("edit_schedule_runtime_max");
        /// <summary>
        /// Stays IconPet until a device reports another model; it picks the conflict window, fan
        /// icons, fan text and run-time visibility.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        public bool ScheduleListIsVisible
        {
            get => _scheduleListIsVisible;
            set => this.RaiseAndSetIfChanged(ref _scheduleListIsVisible, value);
        }

        public bool ScheduleConflictIsVisible
        {
            get => _scheduleConflictIsVisible;
            set => this.RaiseAndSetIfChanged(ref _scheduleConflictIsVisible, value);
        }
        public List<ProductSchedule> ScheduledCleanings 
        {
            get => _scheduledCleanings;
            set => this.RaiseAndSetIfChanged(ref _scheduledCleanings, value);
        }
        /// <summary>
        /// Recreated on every emission that has cleanings, keyed by schedule Id; ids come from
        /// dictionary keys, so Add cannot meet a duplicate.
        /// </summary>
        public Dictionary<string, bool> ToggleItemTrackingList { get; set; }

        public ProductControlScheduleViewModel(IAppStore store, DateUtilsInterface dateUtilsInterface, ICultureService cultureService, IThingsService thingsService, IStringProvider stringProvider, string thingName)
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _dateUtilsInterface = dateUtilsInterface;
            _thingsService = thingsService;
            dayNames = DateUtils.GetAbbreviatedDaysNames(_cultureService);
            ConnectedDeviceObservable = _thingsService.ThingObservable(thingName).Do(
                (device) =>
                {
                    if (device != null)
                    {
                        CurrentConnectedDevice = device;
                        // Falls back to IconPet when the product type or its model type is
                        // missing.
                        _currentModelType = CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.IconPet;
                        // With no cleanings dictionary the previous list, flags and visibility are
                        // left as they were.
                        if (CurrentConnectedDevice.Cleanings != null)
                        {
                            toggleEnabled = false;
                            ToggleItemTrackingList = new Dictionary<string, bool>();
                            var _schedules = new List<ProductSchedule>();
                            foreach (KeyValuePair<string, RecurringCleaning> pair in CurrentConnectedDevice.Cleanings)
                            {
                                _schedules.Add(MapSchedule(pair.Key, pair.Value));
                            }
                            // MapSchedule returns null for null cleaning values; dropping them
                            // here keeps null out of the conflict check and the display loop.
                            _schedules = _schedules.Where(sc => sc != null).ToList();
                            // The conflict check parses the raw start time as a TimeSpan, so it
                            // must run before CleanTime is replaced by the display format below.
                            CheckSchedulesForConflicts(_schedules);
                            foreach (var schedule in _schedules)
                            {
                                // A start time that cannot be read is shown as the device reported it.
                                if (DateTime.TryParse(schedule.CleanTime, out var cleanTime))
                                {
                                    schedule.CleanTime = cleanTime.ToString(_dateUtilsInterface.GetDeviceTimeFormat());
                                }
                                schedule.TextColor = schedule.Enabled ? Color.White : ObroriaColor.InactiveWhite;
                                ToggleItemTrackingList.Add(schedule.Id, schedule.Enabled);
                            }
                            ScheduledCleanings = _schedules;
                            ScheduleListIsVisible = _schedules.Count > 0;
                            // Drives the conflict banner whenever at least one enabled schedule
                            // was flagged.
                            ScheduleConflictIsVisible = ScheduledCleanings.Any(sc => sc.HasConflict == true);
                            toggleEnabled = true;
                        }

                    }
                });

            AlertBannerCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new ShowScheduleAlert());
            });

            // The indexer throws when schedule.Id is no longer in Cleanings, so EditSchedule is
            // dispatched only for ids the device still holds.
            EditScheduleCommand = ReactiveCommand.CreateFromTask<ProductSchedule, Unit>(async (schedule, _) =>
            {
                var cleaning = CurrentConnectedDevice.Cleanings[schedule.Id];
                store.Dispatch(new EditSchedule(CurrentConnectedDevice.ThingName, schedule.Id));

                return Unit.Default;
            });

            AddScheduleCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new AddSchedule(CurrentConnectedDevice.ThingName));
            });

            // Writes the switch state into the device's own cleaning object, then sends the whole
            // Cleanings dictionary, not just the changed entry.
            ScheduleToggledCommand = ReactiveCommand.CreateFromTask<ProductSchedule>(async (schedule) =>
            {
                if (toggleEnabled == true)
                {
                    var cleaning = CurrentConnectedDevice.Cleanings[schedule.Id];
                    cleaning.Enabled = schedule.Enabled;
                    var body = new UpdateDeviceSchedule.ScheduleUpdate()
                    {
                        userConfig = new UpdateDeviceSchedule.ScheduleToUpdate()
                        {
                            schedule = CurrentConnectedDevice.Cleanings
                        }
                    };
                    
                    store.Dispatch(new UpdateDeviceSchedule(body, CurrentConnectedDevice.ThingName));
                }
            });
        }

        /// <summary>
        /// Flags each enabled schedule that starts close to another enabled schedule sharing a day:
        /// within 60 minutes for IconPet, within 3 for other models. Example: item 08:00 on days 1
        /// and 3, other 08:30 on day 3; the 30-minute gap is under 60, so DaysWithConflicts is [3]
        /// and HasConflict is true, while for any other model 30 is not under 3 and both are
        /// cleared. The checks do not make each other's results agree; each item is judged alone,
        /// and disabled items keep the defaults MapSchedule gave them.
        /// </summary>
        private void CheckSchedulesForConflicts(List<ProductSchedule> scheduledCleanings)
        {
            foreach (ProductSchedule item in scheduledCleanings)
            {
                if (item != null)
                {
                    if (item.Enabled)
                    {
                        // A start time that fails to parse leaves TimeSpan.Zero, so it is compared
                        // as midnight.
                        TimeSpan.TryParse(item.CleanTime, out var time);
                        // Reference comparison excludes only the item itself; two schedules with
                        // equal fields still compare against each other.
                        var otherSchedules = scheduledCleanings.Where(sc => sc != item && sc.Enabled == true);
                        foreach (var other in otherSchedules)
                        {
                            TimeSpan.TryParse(other.CleanTime, out var otherTime);
                            TimeSpan timeSpan;
                            if (_currentModelType == ModelType.IconPet)
                            {
                                timeSpan = time - otherTime;
                                // Taking the absolute value makes the order of subtraction
                                // irrelevant, but times are not wrapped around midnight: 23:50
                                // against 00:10 gives 23 h 40 min, not 20 minutes.
                                timeSpan = timeSpan.Duration();
                                if (timeSpan.TotalMinutes < 60)
                                {
                                    // Day entries are matched as strings, so shared days must be
                                    // written identically in both lists.
                                    item.DaysWithConflicts = item.DaysOfWeek.Where(s => other.DaysOfWeek.Contains(s)).ToList();
                                    if (item.DaysWithConflicts != null && item.DaysWithConflicts.Count > 0)
                                        item.HasConflict = true;
                                    else
                                        item.HasConflict = false;
                                }
                                else
                                {
                                    item.DaysWithConflicts = null;
                                    item.HasConflict = false;
                                }
                            }
                            else
                            {
                                timeSpan = time - otherTime;
                                timeSpan = timeSpan.Duration();
                                if (timeSpan.TotalMinutes < 3)
                                {
                                    item.DaysWithConflicts = item.DaysOfWeek.Where(s => other.DaysOfWeek.Contains(s)).ToList();
                                    if (item.DaysWithConflicts != null && item.DaysWithConflicts.Count > 0)
                                        item.HasConflict = true;
                                    else
                                        item.HasConflict = false;
                                }
                                else
                                {
                                    item.DaysWithConflicts = null;
                                    item.HasConflict = false;
                                }
                            }
                            // Each comparison overwrites the item's result, so stopping at the
                            // first conflict keeps it from being cleared by a later
                            // non-conflicting schedule; without a conflict the last comparison's
                            // cleared state stands.
                            if (item.HasConflict)
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one display row from a cleaning, or returns null for a null cleaning. RunTime
        /// shows the max text only at exactly 120, otherwise the number. ShowRunTime is true only
        /// for SmartClean1, and the fan icon and text both depend on _currentModelType, so it must
        /// be set before mapping.
        /// </summary>
        ProductSchedule MapSchedule(string id, RecurringCleaning cleaning)
        {
            if (cleaning != null)
            {
                var schedule = new ProductSchedule
                {
                    Id = id,
                    Name = cleaning.ScheduleName,
                    Days = ConvertDaysToString(cleaning.DaysOfWeek),
                    DaysOfWeek = cleaning.DaysOfWeek,
                    CleanTime = cleaning.StartTime,
                    RunTime = cleaning.CleanDuration.Equals(120) ? CleanDurationMaxText : cleaning.CleanDuration.ToString(),
                    FanModeIconPath = ImageSource.FromFile(GetFanSpeedIconFileName((FanSpeedType)cleaning.FanSpeed, _currentModelType)),
                    FanSpeed = DurableSettingsUtils.GetFanSpeedText((FanSpeedType)cleaning.FanSpeed, _currentModelType, _stringProvider),
                    Enabled = cleaning.Enabled,
                    ShowRunTime = _currentModelType == ModelType.SmartClean1
                };
                return schedule;
            }
            else return null;
        }
        /// <summary>
        /// SpinWave models get their own icon set for each speed; any speed outside Low, Mid and
        /// High gets the normal icon whatever the model.
        /// </summary>
        private string GetFanSpeedIconFileName(FanSpeedType fanSpeed, ModelType modelType)
        {
            switch (fanSpeed)
            {
                case FanSpeedType.Low:
                    return modelType == ModelType.SpinWave ? "ic_mode_dryorwet_low" : "icon_white_mode_normal";
                case FanSpeedType.Mid:
                    return modelType == ModelType.SpinWave ? "ic_mode_dryorwet_mid" : "icon_white_mode_medium_icon_pet";
                case FanSpeedType.High:
                    return modelType == ModelType.SpinWave ? "ic_mode_dryorwet_max" : "icon_white_mode_turbo";
                default:
                    return "icon_white_mode_normal";
            }
        }

        /// <summary>
        /// Treats each day entry as an index into dayNames, e.g. ["1","3"] becomes dayNames[1] + "
        /// " + dayNames[3] + "  ", keeping the trailing two spaces. Indexes at or past the array's
        /// length are skipped, and a non-numeric entry makes Convert.ToInt32 throw.
        /// </summary>
        private string ConvertDaysToString(List<string> list)
        {
            // An empty day list returns this empty string unchanged.
            string scheduleDays = "";
            foreach (var day in list)
            {
                int index = Convert.ToInt32(day);
                if (dayNames != null && !(dayNames.Length < index + 1))
                {
                    string name = dayNames[Convert.ToInt32(day)];
                    scheduleDays += name + "  ";
                }
            }
            return scheduleDays;
        }
    }
}
