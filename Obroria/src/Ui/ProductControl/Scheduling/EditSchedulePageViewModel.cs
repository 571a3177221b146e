/*
 * Backs the page that creates or edits a robot's recurring cleaning schedule: name, start time,
 * weekdays, fan speed and, for SpinWave2 robots with stamped map areas, whole-map versus area
 * cleaning. Initialize must run first; it loads the device, map and any existing schedule into the
 * bound properties, partly on the main thread. SaveCommand then validates, writes those properties
 * back onto the held RecurringCleaning, and either sends it through the device updater or hands it
 * to the map-area page through the store. Save and delete share one busy flag that gates their
 * commands, and IsLoading merges the store's spinner state with both commands' execution state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Models;
using Obroria.Ui.Modals;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using Obroria.Internationalization;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;

namespace Obroria.Ui.ProductControl.Scheduling
{
    /// <summary>
    /// View model for the add/edit schedule page, initialized with a thing name and a schedule id
    /// through IContainerInitializable.
    /// </summary>
    public class EditSchedulePageViewModel : ReactiveObject, IContainerInitializable<string, string>
    {
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IThingsService _thingsService;
        private readonly DateUtilsInterface _dateUtilsInterface;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IStringProvider _stringProvider;
        private readonly IStringNameForModelType _stringNameForModelType;

        /// <summary>
        /// Selection state per weekday key, keys "0" through "6", all unselected at start.
        /// DaySelected toggles entries, SetSelectedDays marks entries true, and GetSelectedDays
        /// reads them back when saving.
        /// </summary>
        private IDictionary<string, bool> _daySelections = new Dictionary<string, bool>
        {
            {"0", false},
            {"1", false},
            {"2", false},
            {"3", false},
            {"4", false},
            {"5", false},
            {"6", false}
        };

        /// <summary>
        /// Stays false until the first save attempt, so the name and day errors do not appear while
        /// the user is still filling in a new form.
        /// </summary>
        private bool _startCheckingValidation;
        /// <summary>
        /// Running count of selected days, kept next to DaySelections so the days error can be
        /// checked without scanning the dictionary. SetSelectedDays sets it, DaySelected adds or
        /// subtracts one, and zero means no day is chosen.
        /// </summary>
        private int _selectedDaysCount;
        private string _name;
        private bool _showNameError;
        private bool _showDaysError;
        private string _pageTitle = "";
        /// <summary>
        /// Default display format, replaced in Initialize by the device's own time format before
        /// any schedule time is parsed.
        /// </summary>
        private string _sheduleTimeFormat = "h:mm tt";
        private TimeSpan _sheduleTime;
        private List<RadioButtonContent> _availableFanSpeeds;
        private RadioButtonContent _selectedFanSpeed;
        private string _scheduleId;
        private string _thingName;
        private ConnectedDevice _currentConnectedDevice;
        /// <summary>
        /// The schedule being built. Initialize sets it, either to the device's existing cleaning
        /// for the id or to a new default, and SaveCommand writes the form values onto it.
        /// </summary>
        private RecurringCleaning _schedule;
        /// <summary>
        /// Map data, fetched only for SpinWave2 robots and otherwise left null, which keeps
        /// MapDataPresent false.
        /// </summary>
        private MappingMessage _mapData;
        private IModalPresenter _modalPresenter;
        private bool _wetDryModeDisclaimer;
        private string _wetDryModeDisclaimerText;
        private bool _weekdayButtonsVisible;
        private bool _hasMappingScheduleVisible = false;
        private bool _mapDataPresent = false;
        private bool _checkedAreaMode;
        private bool _areaModeButtonEnabled = false;
        /// <summary>
        /// Busy flag cleared while save or delete runs. Both commands take their can-execute state
        /// from it, so a second tap cannot start overlapping work.
        /// </summary>
        private bool _canExecute { get; set; } = true;
        private Xamarin.Forms.FileImageSource _wholeMapImage;
        private Xamarin.Forms.FileImageSource _areaModeImage;

        private string _saveButtonLabel;

        public ReactiveCommand<Unit, Unit> SaveCommand;
        public ReactiveCommand<Unit, Unit> ShowCleanOptionsCommand;
        public ReactiveCommand<string, Unit> DaySelected;
        public ReactiveCommand<Unit, Unit> DeleteSelectedSchedule;
        public ReactiveCommand<Unit, Unit> BackCommand;
        public ReactiveCommand<Unit, Unit> WholeMapClicked;
        public ReactiveCommand<Unit, Unit> AreaModeClicked;

        /// <summary>
        /// True only when the mapping option is shown (SpinWave2) and the map has at least one
        /// stamped area.
        /// </summary>
        public IObservable<bool> AreaModeButtonClickableObservable { get; set; }
        public IObservable<bool> SaveButtonLabelObservable { get; set; }
        /// <summary>
        /// Whether saving is allowed: always in whole-map mode, and in area mode only if map areas
        /// exist.
        /// </summary>
        public IObservable<bool> SaveButtonClickableObservable { get; set; }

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
            get => _name;
            set
            {
                // The error shows only after the first save attempt. For example, clearing the
                // name before any save leaves ShowNameError false, and clearing it after a failed
                // save sets it true.
                ShowNameError = string.IsNullOrEmpty(value) && _startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _name, value);
            }
        }

        public bool ShowNameError
        {
            get => _showNameError;
            set => this.RaiseAndSetIfChanged(ref _showNameError, value);
        }

        public bool ShowDaysError
        {
            get => _showDaysError;
            set => this.RaiseAndSetIfChanged(ref _showDaysError, value);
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

        public RadioButtonContent SelectedFanSpeed
        {
            get => _selectedFanSpeed;
            set => this.RaiseAndSetIfChanged(ref _selectedFanSpeed, value);
        }

        public bool WetDryModeDisclaimer 
        { 
            get => _wetDryModeDisclaimer; 
            set => this.RaiseAndSetIfChanged(ref _wetDryModeDisclaimer, value);
        }

        public string WetDryModeDisclaimerText
        { 
            get => _wetDryModeDisclaimerText;
            set => this.RaiseAndSetIfChanged(ref _wetDryModeDisclaimerText, value);
        }

        public bool WeekdayButtonsVisible
        {
            get => _weekdayButtonsVisible;
            set => this.RaiseAndSetIfChanged(ref _weekdayButtonsVisible, value);
        }

        public bool HasMappingScheduleVisible
        {
            get => _hasMappingScheduleVisible;
            set => this.RaiseAndSetIfChanged(ref _hasMappingScheduleVisible, value);
        }

        public bool MapDataPresent
        {
            get => _mapDataPresent;
            set => this.RaiseAndSetIfChanged(ref _mapDataPresent, value);
        }

        public bool CheckedAreaMode
        {
            get => _checkedAreaMode;
            set => this.RaiseAndSetIfChanged(ref _checkedAreaMode, value);
        }

        public bool AreaModeButtonEnabled
        {
            get => _areaModeButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _areaModeButtonEnabled, value);
        }

        public Xamarin.Forms.FileImageSource WholeMapImageName
        {
            get => _wholeMapImage;
            set => this.RaiseAndSetIfChanged(ref _wholeMapImage, value);
        }

        public Xamarin.Forms.FileImageSource AreaModeImageName
        {
            get => _areaModeImage;
            set => this.RaiseAndSetIfChanged(ref _areaModeImage, value);
        }

        public string SaveButtonLabel
        {
            get => _saveButtonLabel;
            set => this.RaiseAndSetIfChanged(ref _saveButtonLabel, value);
        }

        public IObservable<bool> IsLoading { get; }

        /// <summary>
        /// Stores the services and builds every observable and command. deviceUpdater is not kept
        /// in a field and is used only inside the SaveCommand closure.
        /// </summary>
        public EditSchedulePageViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            DateUtilsInterface dateUtilsInterface,
            IThingsService thingsService,
            IXamarinFormsDevice xamarinFormsDevice,
            IStringProvider stringProvider,
            IDeviceUpdater deviceUpdater,
            IStringNameForModelType stringNameForModelType,
            IModalPresenter modalPresenter)
        {
            _store = store;
            _analyticsService = analyticsService;
            _thingsService = thingsService;
            _dateUtilsInterface = dateUtilsInterface;
            _xamarinFormsDevice = xamarinFormsDevice;
            _stringProvider = stringProvider;
            _modalPresenter = modalPresenter;
            _stringNameForModelType = stringNameForModelType;

            // Starts with an empty list so bindings have something to show before Initialize
            // builds the model-specific list.
            AvailableFanSpeeds = new List<RadioButtonContent>();

            AreaModeButtonClickableObservable =
                this.WhenAnyValue(
                    vm => vm.HasMappingScheduleVisible,
                    vm => vm.MapDataPresent,
                    (hasMappingScheduleVisible, mapDataPresent) => (hasMappingScheduleVisible
                        & mapDataPresent));

            // The label is set as a side effect inside Do, so it only changes while something
            // subscribes to this observable. Area mode shows the robot-action text and whole-map
            // mode shows the save text.
            SaveButtonLabelObservable = this.WhenAnyValue(
                            vm => vm.CheckedAreaMode).Do(areaModeSelected =>
                {
                    SaveButtonLabel = areaModeSelected ? _stringProvider.GetString("name_robot_action") : _stringProvider.GetString("edit_schedule_save");
                });

            // Truth table: area unchecked gives true; area checked with map data gives true; area
            // checked without map data gives false.
            SaveButtonClickableObservable =
                this.WhenAnyValue(
                    vm => vm.CheckedAreaMode,
                    vm => vm.MapDataPresent,
                    (targetedAreaChecked, mapDataPresent) => (targetedAreaChecked
                        & mapDataPresent)
                        ||
                        (targetedAreaChecked == false));

            var canExecuteCombined = this.WhenAnyValue(vm => vm._canExecute);

            // Flips one day and moves the count by one in the opposite direction of its old state.
            // Example: key "3" was false and the count was 0, so the count becomes 1, the days
            // error clears, and "3" becomes true.
            DaySelected = ReactiveCommand.Create<string>(day =>
            {
                var showDay = DaySelections[day];

                _selectedDaysCount += showDay ? -1 : 1;
                ShowDaysError = _selectedDaysCount.Equals(0) && _startCheckingValidation;

                DaySelections[day] = !showDay;
                // Changing an entry inside the dictionary does not replace the property value, so
                // the change is raised by hand to refresh the weekday buttons.
                this.RaisePropertyChanged(nameof(DaySelections));
            });

            // Whole-map and area-mode buttons only switch CheckedAreaMode, which in turn drives
            // the save label and whether save is allowed.
            WholeMapClicked = ReactiveCommand.Create(() =>
            {
                CheckedAreaMode = false;
            });

            AreaModeClicked = ReactiveCommand.Create(() =>
            {
                CheckedAreaMode = true;
            });

            // Save needs both the busy flag clear and a valid mode and map-data combination.
            var saveCommandCanExecuteCombined = Observable.CombineLatest(
                canExecuteCombined,
                SaveButtonClickableObservable,
                (canExecute, IsEnabled) => (canExecute && IsEnabled));

            SaveCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Turn off execution of commands during processing to prevent spamming of buttons from initiating unintended or concurrent activities
                _canExecute = false;

                // From this point on, Name and DaySelected keep their error flags up to date as
                // the user edits.
                _startCheckingValidation = true;
                // Both errors are computed here without the gate, so a first save with an empty
                // name or no days shows both errors at once.
                ShowNameError = string.IsNullOrEmpty(Name);
                ShowDaysError = _selectedDaysCount.Equals(0);

                // we are checking current device here so that we don't have a null ref later when
                // the method executes to update the recurring cleaning.
                if (_currentConnectedDevice != null && ShowNameError == false && ShowDaysError == false)
                {
                    _store.Dispatch(new LoadingStarted());

                    // StartTime is stored as a formatted time string built from the picker's
                    // TimeSpan rather than as the TimeSpan itself.
                    var time = DateUtils.GetFormattedTimeMilitary(ScheduleTime);
                    _schedule.ScheduleName = Name;
                    _schedule.StartTime = time;
                    _schedule.DaysOfWeek = GetSelectedDays();
                    // Relies on Initialize having selected a fan speed; each RadioButtonContent
                    // carries its FanSpeedType in Data.
                    _schedule.FanSpeed = (FanSpeedType)SelectedFanSpeed.Data;
                    _schedule.CleanPattern = CleanPatternType.Auto;

                    // For SpinWave models the fan speed choice also sets the fluid dispense rate,
                    // and the clean area is fixed.
                    if (_currentConnectedDevice.ProductType.ModelType == ModelType.SpinWave || _currentConnectedDevice.ProductType.ModelType == ModelType.SpinWave2)
                    {
                        _schedule.FluidDispenseRate = (FanSpeedType)SelectedFanSpeed.Data;

                        // The schedule always specifies the Large clean area.
                        _schedule.CleanArea = CleanArea.Large;
                    }
                    else
                    {
                        // Other models send no dispense rate or clean area.
                        _schedule.FluidDispenseRate = null;
                        _schedule.CleanArea = null;
                    }

                    // In area mode the schedule is not sent to the device here. The map layers,
                    // the schedule, its id and the model type go to the map-area page through the
                    // store, and that page finishes the save.
                    if (MapDataPresent && CheckedAreaMode)
                    {
                        // if map data exist and areaMode is selected then send to editScheduleMapAreaPage

                        _schedule.MapId = _mapData.MapId;
                        _store.Dispatch(new Obroria.Redux.Actions.ProductControl.EditScheduleMapAreaPage(_mapData.MapUpdateData,
                                                                    _mapData.DockLocationData,
                                                                    _mapData.RobotLocationData,
                                                                    _mapData.AreaListData,
                                                                    _schedule,
                                                                    _scheduleId,
                                                                    _currentConnectedDevice?.ProductType?.ModelType ?? ModelType.Virt100));
                        // don't close toast after sending off to AreaModePage.
                        // InAreaModePage handles this because if you go back
                        // it re-opens the EditSchedulePage
                    }
                    else // either areaMode or MapData doesn't exist continue on with non-area code
                    {
                        // Whole-map schedules carry no map or area id, so a schedule that used to
                        // target an area becomes a whole-map schedule.
                        _schedule.MapId = null;
                        _schedule.AreaId = null;
                        // The update result decides the outcome: true closes the page, false shows
                        // an error modal and keeps the page open so the user can retry.
                        var result = await deviceUpdater.UpdateSchedule(_scheduleId, _thingName, _schedule);

                        if (result)
                        {
                            _store.Dispatch(new CloseSchedulePage(false));
                        }
                        else
                        {
                            // The error body text depends on the product model.
                            var errorMessage =
                                _stringNameForModelType.GetProductSpecificTextForModelType(
                                    StringNameForModelType.StringName.ErrorUpdatingRobotDescription,
                                    _currentConnectedDevice.ProductType.ModelType);

                            // The modal key combines the model's description with a fixed suffix,
                            // giving each model its own error modal key.
                            var modalOptions = new ModalOptions
                            {
                                ModalKey = _currentConnectedDevice.ProductType.ModelType.GetDescription() +
                                           ".ErrorUpdatingRobotDescriptionModal",
                                TitleToken = "error_dialog_title",
                                BodyToken = errorMessage,
                                OptionsTokens = new[] { "ok_button" },
                                ModalIcon = "icon_warning",
                            };

                            await _modalPresenter.PresentMultiOptionModal(modalOptions);
                        }
                    }

                    // Runs after both branches, so loading completes and the saved event is
                    // tracked even when the device update fails or the flow moves to the area
                    // page.
                    _store.Dispatch(new LoadingComplete());

                    _analyticsService.TrackEvent(
                        AnalyticsConstants.ProductControl.EditSchedulePage,
                        AnalyticsConstants.ProductControl.ScheduleSaved);
                }

                // Continue execution of commands after processing has processed
                _canExecute = true;
            }, saveCommandCanExecuteCombined);

            // Leaves without saving; edits to the form are not written back.
            BackCommand = ReactiveCommand.Create(() => _store.Dispatch(new CloseSchedulePage(false)));

            // Only asks the store to show a deletion confirmation for this device and schedule id.
            // The busy flag is set and cleared around a single synchronous dispatch.
            DeleteSelectedSchedule = ReactiveCommand.Create(() =>
            {
                // Turn off execution of commands during processing to prevent spamming of buttons from initiating unintended or concurrent activities
                _canExecute = false;

                _store.Dispatch(new ShowConfirmScheduleDeletion(_currentConnectedDevice.ThingName, _scheduleId));

                // Continue execution of commands after processing has processed
                _canExecute = true;

            }, canExecuteCombined);

            // Emits true and false as either command starts and finishes.
            var saveOrDeleteCommandIsExecuting = Observable.Merge(new List<IObservable<bool>>
            {
                SaveCommand.IsExecuting,
                DeleteSelectedSchedule.IsExecuting
            });

            // The page shows loading while the store's spinner is visible or while save or delete
            // is running.
            IsLoading = Observable.Merge(
                _store.Observe<bool>(Projections.LoadingSpinnerVisible),
                saveOrDeleteCommandIsExecuting);
        }

        /// <summary>
        /// Marks the given day keys as selected. Keys not in the dictionary are ignored, but the
        /// count is still the full list length, so duplicate or unknown entries are counted too.
        /// Days that are already true stay true.
        /// </summary>
        public void SetSelectedDays(List<string> days)
        {
            _selectedDaysCount = days.Count;

            foreach (var day in days)
            {
                if (DaySelections.ContainsKey(day))
                {
                    DaySelections[day] = true;
                }
            }

            // Entries are changed in place, so the property change is raised by hand.
            this.RaisePropertyChanged(nameof(DaySelections));
        }

        /// <summary>
        /// Returns the keys whose value is true, in the dictionary's key order. For example, if
        /// only "1" and "3" are set, the result is ["1", "3"], and with none set the result is
        /// empty.
        /// </summary>
        public List<string> GetSelectedDays()
        {
            var days = new List<string>();
            var daySelections = DaySelections?.Keys.ToList();

            foreach (var key in daySelections)
            {
                if (DaySelections[key].Equals(true))
                {
                    days.Add(key);
                }
            }

            return days;
        }

        /// <summary>
        /// Runs once per page. The synchronous part stores the ids and looks up the device, fan
        /// speeds, disclaimer and mapping flags. The main-thread part sets the time format, map
        /// presence and either the existing schedule or a new default.
        /// </summary>
        public void Initialize(string thingName, string scheduleId)
        {
            _thingName = thingName;
            _scheduleId = scheduleId;
            _currentConnectedDevice = _thingsService.GetThing(thingName);

            // If the thing is not found, the model falls back to Virt100, so the non-SpinWave fan
            // speed list and text are used. _currentConnectedDevice stays null, and SaveCommand
            // will then skip saving.
            var modelType = _currentConnectedDevice?.ProductType?.ModelType ?? ModelType.Virt100;
            // Must run before either SetSelectedFanSpeed call below, because selection searches
            // this list.
            BuildFanSpeedList(modelType);
            bool isSpinWave = (modelType == ModelType.SpinWave);
            bool isSpinWave2 = (modelType == ModelType.SpinWave2);
            WetDryModeDisclaimer = isSpinWave || isSpinWave2;
            HasMappingScheduleVisible = isSpinWave2;
            WetDryModeDisclaimerText = _stringNameForModelType.GetProductSpecificTextForModelTypeOrDefaultString(StringNameForModelType.StringName.WetDryScheduleDisclaimer, modelType);

            if (isSpinWave2)
            {
                _mapData = _thingsService.GetMapForThing(thingName);
            }

            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                ScheduleTimeFormat = _dateUtilsInterface.GetDeviceTimeFormat();

                var count = 0;

                // Counts stamped polygons across the area lists only when both area and map-update
                // data exist. A count above zero enables area mode.
                if (_mapData != null && _mapData.AreaListData != null && _mapData.MapUpdateData != null)
                {
                    var areaListData = _mapData.AreaListData;

                    count = areaListData.CleanAreaBothPolygonsStamped.Concat(
                                areaListData.CleanAreaDryPolygonsStamped).Concat(
                                areaListData.CleanAreaWetPolygonsStamped).Concat(
                                areaListData.CleanSpotPolygonsStamped).Concat(
                                areaListData.CleanAreaBothPolygonsStamped).Count();
                }

                MapDataPresent = (count > 0);

                // Editing happens only when the id is non-empty and the device's cleanings contain
                // it. Any other id, including an unknown one, opens the page as a new schedule.
                if (!string.IsNullOrEmpty(_scheduleId) && _currentConnectedDevice?.Cleanings?.ContainsKey(_scheduleId) == true)
                {
                    // we're editing an existing schedule
                    PageTitle = _stringProvider.GetString("edit_schedule_title");
                    IsEditingSchedule = true;
                    AreaModeButtonEnabled = (MapDataPresent) ? true : false;

                    _schedule = _currentConnectedDevice.Cleanings[_scheduleId];

                    // A positive AreaId means the stored schedule targets an area, so area mode
                    // starts checked.
                    if (_schedule.AreaId > 0)
                    {
                        _schedule.AreaId = _schedule.AreaId;
                        _schedule.MapId = _schedule.MapId;
                        CheckedAreaMode = true; // area mode enabled

                        StructuredLogger.Info($"area mode button is: {AreaModeButtonEnabled}");
                        StructuredLogger.Info($"areaid is: {_schedule.AreaId} and mapid is: {_schedule.MapId}");
                    }

                    // converting back to 24 hour time for parsing into DateTime
                    var sheduleTime = DateTime.Parse(_schedule.StartTime).ToString(ScheduleTimeFormat);
                    ScheduleTime = DateTime.Parse(sheduleTime).TimeOfDay;

                    // Going through the Name setter and SetSelectedDays keeps the day count and
                    // error gating consistent with manual edits.
                    Name = _schedule.ScheduleName;
                    SetSelectedDays(_schedule.DaysOfWeek);
                    // Assumes a stored schedule always has a fan speed; Value is read directly.
                    SetSelectedFanSpeed(_schedule.FanSpeed.Value);
                }
                else
                {
                    // we're creating a new schedule
                    PageTitle = _stringProvider.GetString("add_schedule_title");
                    IsEditingSchedule = false;
                    AreaModeButtonEnabled = (MapDataPresent) ? true : false;
                    // Defaults for a new schedule: enabled, empty name, midnight in the device
                    // format, no days, Mid fan speed and a CleanDuration of 30.
                    _schedule = new RecurringCleaning
                    {
                        Enabled = true,
                        ScheduleName = string.Empty,
                        StartTime = DateTime.Parse("12:00 AM").ToString(ScheduleTimeFormat),
                        DaysOfWeek = new List<string>(),
                        FanSpeed = FanSpeedType.Mid,
                        CleanDuration = 30
                    };

                    // Matches the default FanSpeed above so the radio selection and the schedule
                    // agree.
                    SetSelectedFanSpeed(FanSpeedType.Mid);
                }
            });
        }

        /// <summary>
        /// Both branches offer Low, Mid and High with the same titles and automation ids. Only the
        /// icons differ, with SpinWave and SpinWave2 using the wet/dry images.
        /// </summary>
        private void BuildFanSpeedList(ModelType modelType)
        {
            if (modelType == ModelType.SpinWave || modelType == ModelType.SpinWave2)
            {
                AvailableFanSpeeds = new List<RadioButtonContent>
                {
                    new RadioButtonContent
                    {
                        Title = _stringProvider.GetString("robot_setting_low"),
                        Data = FanSpeedType.Low,
                        ImageSrc = "ic_wet_dry_low",
                        AutomationIdName = "LowModeButton"
                    },
                    new RadioButtonContent
                    {
                        Title = _stringProvider.GetString("robot_setting_mid"),
                        Data = FanSpeedType.Mid,
                        ImageSrc = "ic_wet_dry_mid",
                        AutomationIdName = "MidModeButton"
                    },
                    new RadioButtonContent
                    {
                        Title = _stringProvider.GetString("robot_setting_max"),
                        Data = FanSpeedType.High,
                        ImageSrc = "ic_wet_dry_max",
                        AutomationIdName = "MaxModeButton"
                    }
                };
            }
            else
            {
                AvailableFanSpeeds = new List<RadioButtonContent>
                {
                    new RadioButtonContent
                    {
                        Title = _stringProvider.GetString("robot_setting_low"),
                        Data = FanSpeedType.Low,
                        ImageSrc = "icon_white_mode_normal",
                        AutomationIdName = "LowModeButton"
                    },
                    new RadioButtonContent
                    {
                        Title = _stringProvider.GetString("robot_setting_mid"),
                        Data = FanSpeedType.Mid,
                        ImageSrc = "icon_white_mode_medium_icon_pet",
                        AutomationIdName = "MidModeButton"
                    },
                    new RadioButtonContent
                    {
                        Title = _stringProvider.GetString("robot_setting_max"),
                        Data = FanSpeedType.High,
                        ImageSrc = "icon_white_mode_turbo",
                        AutomationIdName = "MaxModeButton"
                    }
                };
            }
        }

        /// <summary>
        /// Selects the first list entry whose Data matches the speed. If none matches,
        /// SelectedFanSpeed is left unchanged.
        /// </summary>
        private void SetSelectedFanSpeed(FanSpeedType selectedSpeed)
        {
            foreach (var speed in AvailableFanSpeeds)
            {
                if ((FanSpeedType)speed.Data == selectedSpeed)
                {
                    SelectedFanSpeed = speed;
                    break;
                }
            }
        }
    }
}
