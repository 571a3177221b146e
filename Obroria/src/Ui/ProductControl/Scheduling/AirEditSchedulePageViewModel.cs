/*
 * Backs a page that edits an existing recurring schedule on a connected device, or builds a new
 * one, covering name, start time, weekdays, power, fan speed and display mode. Initialize must run
 * first. It looks up the device by thing name, then on the main thread fills the bindable
 * properties from the stored schedule or from defaults. Day toggles live in a dictionary keyed "0"
 * to "6", with a separate running count. SaveCommand validates the form, copies the properties
 * into the held schedule and sends it through the device updater. Save and delete share one
 * subject that disables both commands while either runs and also feeds IsLoading.
 */
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControl;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Ui.Modals;
using Obroria.Ui.Modals.ModalTypes;
using Obroria.Utils;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Internationalization;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Obroria.Redux.Actions;
using Obroria.Redux;
using Obroria.RobotCore.Content.Models;
using System.Runtime.CompilerServices;
using DynamicData.Binding;

namespace Obroria.Ui.ProductControl.Scheduling
{
    public class AirEditSchedulePageViewModel : ReactiveObject, IContainerInitializable<string, string>
    {
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IThingsService _thingsService;
        private readonly DateUtilsInterface _dateUtilsInterface;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IStringProvider _stringProvider;
        /// <summary>
        /// Stays false until the first save attempt, so name and day errors stay hidden while the
        /// form is first filled in. After that, the Name setter and DaySelected recompute the
        /// errors on every change.
        /// </summary>
        private bool _startCheckingValidation;
        /// <summary>
        /// Kept in step with DaySelections by DaySelected and SetSelectedDays instead of being
        /// recounted, and SaveCommand's day check relies on it.
        /// </summary>
        private int _selectedDaysCount;

        /// <summary>
        /// These keys are the strings DaySelected receives and GetSelectedDays returns.
        /// SetSelectedDays ignores any day that is not one of them.
        /// </summary>
        private IDictionary<string, bool> _daySelections = new Dictionary<string, bool>
        {
            { "0", false },
            { "1", false },
            { "2", false },
            { "3", false },
            { "4", false },
            { "5", false },
            { "6", false }
        };

        private string _name;
        private bool _showNameError;
        private bool _showDaysError;
        private string _pageTitle = "";
        private string _scheduleId;
        private string _thingName;
        /// <summary>
        /// Used until Initialize replaces it with the device's time format, and it also shapes how
        /// start times are reformatted there.
        /// </summary>
        private string _sheduleTimeFormat = "h:mm tt";
        private TimeSpan _sheduleTime;
        private bool _powerOn = true;
        private ConnectedDevice _currentConnectedDevice;
        private RecurringCleaning _schedule;
        private List<RadioButtonContent> _availableFanSpeeds;
        private AirFanPowerLevel? _selectedFanSpeed;
        private DisplayIntensity? _selectedLightingMode;
        private bool _weekdayButtonsVisible;
        private string _saveButtonLabel;
        private IModalPresenter _modalPresenter;
        public ReactiveCommand<Unit, Unit> SaveCommand;

        /// <summary>
        /// The dictionary is changed in place, so callers raise PropertyChanged by hand, because
        /// RaiseAndSetIfChanged only fires when a different reference is assigned.
        /// </summary>
        public IDictionary<string, bool> DaySelections
        {
            get => _daySelections;
            set => this.RaiseAndSetIfChanged(ref _daySelections, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => this.RaiseAndSetIfChanged(ref _pageTitle, value);
        }

        private bool _isEditingSchedule;
        public bool IsEditingSchedule
        {
            get => _isEditingSchedule;
            private set => this.RaiseAndSetIfChanged(ref _isEditingSchedule, value);
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // The error is computed from the incoming value before it is stored. A null or
                // empty name flags an error only once a save has been attempted.
                ShowNameError = string.IsNullOrEmpty(value) && _startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _name, value);
            }
        }

        public bool ShowNameError
        {
            get { return _showNameError; }
            set { this.RaiseAndSetIfChanged(ref _showNameError, value); }
        }

        public bool ShowDaysError
        {
            get { return _showDaysError; }
            set { this.RaiseAndSetIfChanged(ref _showDaysError, value); }
        }

        public TimeSpan ScheduleTime
        {
            get => _sheduleTime;
            set => this.RaiseAndSetIfChanged(ref _sheduleTime, value);
        }

        public string ScheduleTimeFormat
        {
            get => _sheduleTimeFormat;
            set => this.RaiseAndSetIfChanged(ref _sheduleTimeFormat, value);
        }

        public List<RadioButtonContent> AvailableFanSpeeds
        {
            get => _availableFanSpeeds;
            set => this.RaiseAndSetIfChanged(ref _availableFanSpeeds, value);
        }

        public bool PowerOn
        {
            get { return _powerOn; }
            set { this.RaiseAndSetIfChanged(ref _powerOn, value); }
        }

        public AirFanPowerLevel? SelectedFanSpeed
        {
            get { return _selectedFanSpeed; }
            set { this.RaiseAndSetIfChanged(ref _selectedFanSpeed, value); }
        }

        public DisplayIntensity? SelectedLightingMode
        {
            get { return _selectedLightingMode; }
            set { this.RaiseAndSetIfChanged(ref _selectedLightingMode, value); }
        }

        public bool WeekdayButtonsVisible
        {
            get { return _weekdayButtonsVisible; }
            set { this.RaiseAndSetIfChanged(ref _weekdayButtonsVisible, value); }
        }

        public string SaveButtonLabel
        {
            get { return _saveButtonLabel; }
            set { this.RaiseAndSetIfChanged(ref _saveButtonLabel, value); }
        }
        /// <summary>
        /// Merges the store's spinner projection with the busy subject, so the last value from
        /// either source decides.
        /// </summary>
        public IObservable<bool> IsLoading { get; }
        /// <summary>
        /// The handler answers with a fan speed and display pair, or null when nothing was chosen.
        /// </summary>
        public Interaction<Unit, (AirFanPowerLevel, DisplayIntensity)?> EditFanSpeedAndLightingInteraction = new Interaction<Unit, (AirFanPowerLevel, DisplayIntensity)?>();
        public ReactiveCommand<string, Unit> DaySelected;
        public ReactiveCommand<Unit, Unit> EditFanSpeedOrLightingCommand;
        public ReactiveCommand<Unit, Unit> DeleteSelectedSchedule;
        public ReactiveCommand<Unit, Unit> BackCommand;

        public AirEditSchedulePageViewModel(IAppStore store, IAnalyticsService analyticsService, DateUtilsInterface dateUtilsInterface, 
                                            IThingsService thingsService, IXamarinFormsDevice xamarinFormsDevice, IStringProvider stringProvider,
                                            IDeviceUpdater deviceUpdater, IStringNameForModelType stringNameForModelType, IModalPresenter modalPresenter)
        {
            _store = store;
            _analyticsService = analyticsService;
            _thingsService = thingsService;
            _dateUtilsInterface = dateUtilsInterface;
            _xamarinFormsDevice = xamarinFormsDevice;
            _stringProvider = stringProvider;
            _modalPresenter = modalPresenter;

            // Adjusts the count before flipping the flag. For example, with a count of 2 and day
            // "3" currently selected, the count drops to 1 and "3" becomes false. A day key not in
            // the dictionary makes the indexer throw.
            DaySelected = ReactiveCommand.Create<string>(day =>
            {
                var selected = DaySelections[day];
                _selectedDaysCount += selected ? -1 : 1;
                ShowDaysError = _selectedDaysCount.Equals(0) && _startCheckingValidation;
                DaySelections[day] = !selected;
                this.RaisePropertyChanged(nameof(DaySelections));
            });

            EditFanSpeedOrLightingCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var result = await EditFanSpeedAndLightingInteraction.Handle(Unit.Default);

                // A null result leaves the current fan speed and lighting selections unchanged.
                if (result != null)
                {
                    (AirFanPowerLevel fanSpeed, DisplayIntensity lightingLevel) = result.Value;
                    SelectedFanSpeed = fanSpeed;
                    SelectedLightingMode = lightingLevel;
                }
            });

            // Emits true while save or delete is executing. Both commands use its negation as
            // canExecute, so neither can start while either one is busy.
            var subject = new Subject<bool>();

            SaveCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // From here on, edits to the name and days re-evaluate their errors live.
                _startCheckingValidation = true;
                ShowNameError = string.IsNullOrEmpty(Name);
                ShowDaysError = _selectedDaysCount.Equals(0);

                // With no device found during Initialize, a save only sets the error flags and
                // returns.
                if (_currentConnectedDevice != null && !ShowNameError && !ShowDaysError)
                {
                    _store.Dispatch(new LoadingStarted());

                    // Converts the picker's TimeSpan into the 24-hour string format the schedule
                    // stores.
                    var formattedTime = DateUtils.GetFormattedTimeMilitary(ScheduleTime);

                    _schedule.ScheduleName = Name;
                    _schedule.StartTime = formattedTime;
                    _schedule.DaysOfWeek = GetSelectedDays();
                    _schedule.On = PowerOn;
                    _schedule.AirFanSpeed = SelectedFanSpeed;
                    _schedule.Display = SelectedLightingMode;

                    // For a new schedule, the id Initialize received is passed as it was, whether
                    // empty or not found.
                    var updateSuccess = await deviceUpdater.UpdateSchedule(_scheduleId, _thingName, _schedule);
                    if (updateSuccess)
                    {
                        // On success the page closes first and the saved event is tracked
                        // afterwards.
                        _store.Dispatch(new CloseSchedulePage(false));
                        _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.EditSchedulePage,
                            AnalyticsConstants.ProductControl.ScheduleSaved);
                    }
                    else
                    {
                        // The error body text is chosen per model type, and the modal key is also
                        // built from the model type's description.
                        var productErrorDialog = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.ErrorUpdatingRobotDescription, _currentConnectedDevice.ProductType.ModelType);
                        var modalOptions = new ModalOptions()
                        {
                            ModalKey = $"{_currentConnectedDevice.ProductType.ModelType.GetDescription()}.ErrorUpdatingRobotDescriptionModal",
                            TitleToken = "error_dialog_title",
                            BodyToken = productErrorDialog,
                            OptionsTokens = new[] { "ok_button" },
                            ModalIcon = "icon_warning"
                        };
                        await _modalPresenter.PresentMultiOptionModal(modalOptions);
                    }

                    // Dispatched after either branch, and on failure only after the error modal
                    // has been awaited.
                    _store.Dispatch(new LoadingComplete());
                }
            }, subject.Select(executing => !executing));

            BackCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new CloseSchedulePage(false));
            });

            DeleteSelectedSchedule = ReactiveCommand.Create(() =>
            {
                // Only asks for a confirmation step, passing the device's thing name and the
                // schedule id; no deletion happens here.
                _store.Dispatch(new ShowConfirmScheduleDeletion(_currentConnectedDevice.ThingName, _scheduleId));
            }, subject.Select(executing => !executing));

            // Folds both IsExecuting streams into one flag that is true while any command runs,
            // and pushes it into the subject.
            new[] { SaveCommand.IsExecuting, DeleteSelectedSchedule.IsExecuting }.CombineLatest(commands => commands.Any(c => c)).Subscribe(subject);
            IsLoading = _store.Observe(Projections.LoadingSpinnerVisible).Merge(subject);
        }

        public void SetSelectedDays(List<string> days)
        {
            // The count is taken from the list's length. Days not in the list keep their current
            // flag, because nothing here clears them.
            _selectedDaysCount = days.Count;

            foreach (var day in days)
            {
                if (DaySelections.ContainsKey(day))
                {
                    DaySelections[day] = true;
                }
            }

            this.RaisePropertyChanged(nameof(DaySelections));
        }

        /// <summary>
        /// Collects each key whose flag is true, so with "1" and "3" selected the result holds
        /// those two keys. The keys are copied to a list before iterating.
        /// </summary>
        public List<string> GetSelectedDays()
        {
            var selectedDays = new List<string>();

            foreach (var day in DaySelections.Keys.ToList())
            {
                if (DaySelections[day])
                {
                    selectedDays.Add(day);
                }
            }

            return selectedDays;
        }

        /// <summary>
        /// The device lookup and analytics run synchronously, but filling the form is posted to the
        /// main thread, so the properties may not be set yet when this method returns.
        /// </summary>
        public void Initialize(string thingName, string scheduleId)
        {
            _thingName = thingName;
            _scheduleId = scheduleId;
            _currentConnectedDevice = _thingsService.GetThing(thingName);
            _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.AirEditSchedulePage, AnalyticsConstants.ProductControl.AirScheduleVisited);

            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                ScheduleTimeFormat = _dateUtilsInterface.GetDeviceTimeFormat();

                // Edit mode needs a non-empty id that the device's Cleanings actually contains.
                // Any other case, including an unknown id, falls through to add mode.
                if (!string.IsNullOrEmpty(_scheduleId) && _currentConnectedDevice?.Cleanings?.ContainsKey(_scheduleId) == true)
                {
                    PageTitle = _stringProvider.GetString("edit_schedule_title");
                    IsEditingSchedule = true;
                    _schedule = _currentConnectedDevice.Cleanings[_scheduleId];
                    // The stored time is parsed, reformatted in the device format and parsed again
                    // to get a time of day. For example, "14:30" with "h:mm tt" becomes "2:30 PM"
                    // in an English culture, which parses back to 14:30.
                    var formatedStartTime = DateTime.Parse(_schedule.StartTime).ToString(ScheduleTimeFormat);
                    ScheduleTime = DateTime.Parse(formatedStartTime).TimeOfDay;
                    Name = _schedule.ScheduleName;
                    SetSelectedDays(_schedule.DaysOfWeek);
                    PowerOn = _schedule.On.Value;
                    // Fan speed and display are read only when power is on; otherwise they keep
                    // their previous values.
                    if (PowerOn)
                    {
                        SelectedFanSpeed = _schedule.AirFanSpeed.Value;
                        SelectedLightingMode = _schedule.Display.Value;
                    }
                }
                else
                {
                    PageTitle = _stringProvider.GetString("add_schedule_title");
                    IsEditingSchedule = false;
                    // The new schedule starts enabled at midnight, formatted in the device format,
                    // with an empty name, no days, and Auto fan and display. PowerOn keeps its
                    // field default of true.
                    _schedule = new RecurringCleaning()
                    {
                        Enabled = true,
                        ScheduleName = string.Empty,
                        StartTime = DateTime.Parse("12:00 AM").ToString(ScheduleTimeFormat),
                        DaysOfWeek = new List<string>(),
                        AirFanSpeed = AirFanPowerLevel.Auto,
                        Display = DisplayIntensity.Auto
                    };

                    // Mirrors the new schedule's defaults, so a save without changes writes Auto
                    // for both settings.
                    SelectedFanSpeed = AirFanPowerLevel.Auto;
                    SelectedLightingMode = DisplayIntensity.Auto;
                }
            });
        }
    }
}
