/*
 * Holds the state behind a robot settings screen, where the user picks a cleaning pattern, fan
 * speed or fluid rate, run time and dock-after-clean, and sends those choices to the device.
 * Initialize posts UpdateCurrentDevice to the main thread, which copies the connected device's
 * state into bindable properties. The pattern commands set SelectedUIMode, restyle the pattern
 * buttons and visibility flags through ToggleCleanModeHelper, then rebuild FanSpeeds through
 * UpdateFanSpeedModel. ApplyCommand looks the device up again and sends either a SettingsDto or a
 * UserConfigDto through the device updater, bracketed by loading actions on the store.
 * _currentModelType, _isSpinwaveDryMode and _selectedFanSpeed are shared by all of these paths, so
 * the device must be loaded before the other commands give model-correct results.
 */
namespace Obroria.ViewModels
{
    using AutoMapper;
    using Obroria.VeldeNex;
    using Obroria.Internationalization;
    using Obroria.Redux;
    using Obroria.Redux.Actions.ErrorAlerts;
    using Obroria.Redux.Actions.ConnectedDevices;
    using Obroria.Redux.Actions.Loading;
    using Obroria.RobotCore;
    using Obroria.RobotCore.Content;
    using Obroria.RobotCore.Content.Models;
    using Obroria.RobotCore.Devices;
    using Obroria.RobotCore.Models;
    using Obroria.Status;
    using Obroria.Ui.Modals;
    using Obroria.Ui.ProductControl.Robot;
    using Obroria.Utils;
    using ReactiveUI;
    using StructuredLogging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using static Obroria.RobotCore.AnalyticsConstants.ProductControl;
    using static Obroria.RobotCore.Content.StringNameForModelType;
    using static Obroria.RobotCore.Content.ImageFileForModelNumber;

    public class DurableSettingsContentViewModel : ReactiveObject, IContainerInitializable<string>, IActivatableViewModel
    {
        /// <summary>
        /// Both names are read only in the constructor to resolve styles, so assigning these static
        /// fields later affects only view models created afterwards.
        /// </summary>
        public static string SelectedStyleName = "Button_Selected";
        public static string UnSelectedStyleName = "Button_Outline_Unselected";

        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IThingsService _thingsService;
        private readonly IStringProvider _stringProvider;
        private readonly IImageFileForModelNumber _imageFileForModelNumber;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IDeviceUpdater _deviceUpdater;
        private readonly IStringNameForModelType _stringNameForModelType;
        private readonly IModalPresenter _modalPresenter;
        private readonly IMapper _mapper;
        private readonly IFeatureStatusService _featureStatusService;
        /// <summary>
        /// Returned through the explicit IActivatableViewModel.Activator implementation; nothing
        /// else in this class uses it.
        /// </summary>
        private readonly ViewModelActivator _activator = new ViewModelActivator();
        private readonly Style _buttonSelectedStyle;
        private readonly Style _buttonUnSelectedStyle;
        /// <summary>
        /// Set from getRobotVisibilityStatus when a device loads and read by ToggleCleanModeHelper
        /// for ShowDisclaimer and RuntimeDescriptionRobotVisible; it stays false until then.
        /// </summary>
        private bool _robotVisible = false;

        /// <summary>
        /// True until a device loads, then set to the inverse of CleanTankPresent; it picks the fan
        /// icons or the dispense-rate icons in UpdateFanSpeedModel and the wet/dry text and image.
        /// </summary>
        private bool _isSpinwaveDryMode = true;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        ViewModelActivator IActivatableViewModel.Activator => _activator;

        /// <summary>
        /// Keys are the run-time values offered, and the value marks which one is chosen;
        /// ToggleRunTimeSelection keeps exactly one key true, and 30 starts selected.
        /// </summary>
        private IDictionary<int, bool> _runTimeSelections = new Dictionary<int, bool>
                                                            {
                                                                { 30, true },
                                                                { 45, false },
                                                                { 60, false },
                                                                { 120, false }
                                                            };

        /// <summary>
        /// ToggleRunTimeSelection edits this dictionary in place, so the setter's change check
        /// would not fire for those edits; only assigning a new dictionary goes through
        /// RaiseAndSetIfChanged.
        /// </summary>
        public IDictionary<int, bool> RunTimeSelections
        {
            get => _runTimeSelections;
            set => this.RaiseAndSetIfChanged(ref _runTimeSelections, value);
        }

        /// <summary>
        /// The fan speed sent by ApplyCommandHandler; ToggleFanSpeedSelectedItem overwrites it, and
        /// in wet mode it holds the fluid dispense rate mapped to a FanSpeedType.
        /// </summary>
        private FanSpeedType _selectedFanSpeed = FanSpeedType.Low;
        private FluidDispenseRateType _selectedFluidDispenseRate = FluidDispenseRateType.Low;

        /// <summary>
        /// Replaced by a new list on every UpdateFanSpeedModel call; ToggleFanSpeedSelectedItem
        /// changes item styles in place without raising a change for this property.
        /// </summary>
        private List<FanSpeedModel> _fanSpeeds;

        public List<FanSpeedModel> FanSpeeds
        {
            get => _fanSpeeds;
            set => this.RaiseAndSetIfChanged(ref _fanSpeeds, value);
        }

        /// <summary>
        /// Exactly one of the three pattern button styles is set to the selected style by
        /// ToggleCleanModeHelper; the constructor starts all three unselected.
        /// </summary>
        private Style _autoPatternButtonStyle;

        public Style AutoPatternButtonStyle
        {
            get => _autoPatternButtonStyle;
            set => this.RaiseAndSetIfChanged(ref _autoPatternButtonStyle, value);
        }

        private Style _spotPatternButtonStyle;

        public Style SpotPatternButtonStyle
        {
            get => _spotPatternButtonStyle;
            set => this.RaiseAndSetIfChanged(ref _spotPatternButtonStyle, value);
        }

        private Style _quadrantPatternButtonStyle;

        public Style QuadrantPatternButtonStyle
        {
            get => _quadrantPatternButtonStyle;
            set => this.RaiseAndSetIfChanged(ref _quadrantPatternButtonStyle, value);
        }

        private bool _checkedDockAfterClean;

        public bool CheckedDockAfterClean
        {
            get
            {
                return _checkedDockAfterClean;
            }

            // The checkbox image is swapped before the value is stored, so it follows every
            // assignment, including the one from UpdateCurrentDevice.
            set
            {
                // A new FileImageSource is built on each set, even when the value does not change.
                var checkedImage = new FileImageSource() { File = "icon_checked" };
                var unCheckedImage = new FileImageSource() { File = "icon_unchecked" };
                CheckBoxImage = value ? checkedImage : unCheckedImage;
                this.RaiseAndSetIfChanged(ref _checkedDockAfterClean, value);
            }
        }

        /// <summary>
        /// These commands are public fields, each assigned once in the constructor.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ApplyCommand;

        public ReactiveCommand<Unit, Unit> CancelCommand;

        public ReactiveCommand<int, Unit> RunTimeSelected;

        public ReactiveCommand<Unit, Unit> DockAfterCleanClicked;

        public ReactiveCommand<Unit, Unit> AutoPatternSelectedCommand;

        public ReactiveCommand<Unit, Unit> SpotPatternSelectedCommand;

        public ReactiveCommand<Unit, Unit> QuadrantPatternSelectedCommand;

        private bool _wetDryModeIsVisible;

        public bool WetDryModeIsVisible
        {
            get => _wetDryModeIsVisible;
            set => this.RaiseAndSetIfChanged(ref _wetDryModeIsVisible, value);
        }

        private bool _patternSelectIsVisible;

        public bool PatternSelectIsVisible
        {
            get => _patternSelectIsVisible;
            set => this.RaiseAndSetIfChanged(ref _patternSelectIsVisible, value);
        }

        /// <summary>
        /// Public field with no change notification; it is the mode sent in UserConfigDto and
        /// compared with _currentCleanMode before applying.
        /// </summary>
        public UIMode SelectedUIMode = UIMode.Auto;

        private FileImageSource _checkBoxImage = new FileImageSource() { File = "icon_unchecked" };

        public FileImageSource CheckBoxImage
        {
            get => _checkBoxImage;
            set => this.RaiseAndSetIfChanged(ref _checkBoxImage, value);
        }

        private FileImageSource _spotImage = new FileImageSource();

        public FileImageSource SpotImage
        {
            get => _spotImage;
            set => this.RaiseAndSetIfChanged(ref _spotImage, value);
        }

        /// <summary>
        /// Starts true, and ToggleCleanModeHelper recomputes it on every mode change.
        /// </summary>
        private bool _canDockAfterClean = true;

        public bool CanDockAfterClean
        {
            get => _canDockAfterClean;
            set => this.RaiseAndSetIfChanged(ref _canDockAfterClean, value);
        }

        private ReactiveCommand<FanSpeedModel, Unit> _selectFanSpeedCommand;

        public ReactiveCommand<FanSpeedModel, Unit> SelectFanSpeedCommand
        {
            get => _selectFanSpeedCommand;
            set => this.RaiseAndSetIfChanged(ref _selectFanSpeedCommand, value);
        }

        /// <summary>
        /// Null until UpdateCurrentDevice runs; ApplyCommandHandler uses it to look the device up
        /// again and to address the update.
        /// </summary>
        private string _thingName;

        /// <summary>
        /// The device's mode when it loaded, kept apart from SelectedUIMode so apply can tell
        /// whether the user changed the pattern.
        /// </summary>
        private UIMode _currentCleanMode;

        /// <summary>
        /// IconPet is only the value before a device loads; UpdateCurrentDevice replaces it with
        /// the device's model type.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;

        private string _wetDryModeText;

        public string WetDryModeText
        {
            get => _wetDryModeText;
            set => this.RaiseAndSetIfChanged(ref _wetDryModeText, value);
        }

        /// <summary>
        /// UpdateCurrentDevice changes File on this same instance instead of assigning a new image,
        /// so no change is raised for WetDryModeImage itself.
        /// </summary>
        private FileImageSource _wetDryModeImage = new FileImageSource() { File = "illustration_spinwave_dry" };

        public FileImageSource WetDryModeImage
        {
            get => _wetDryModeImage;
            set => this.RaiseAndSetIfChanged(ref _wetDryModeImage, value);
        }

        private bool _showDisclaimer;

        public bool ShowDisclaimer
        {
            get => _showDisclaimer;
            set => this.RaiseAndSetIfChanged(ref _showDisclaimer, value);
        }

        private bool _runtimeDescriptionSmartcleanVisible;

        public bool RuntimeDescriptionSmartcleanVisible
        {
            get => _runtimeDescriptionSmartcleanVisible;
            set => this.RaiseAndSetIfChanged(ref _runtimeDescriptionSmartcleanVisible, value);
        }

        private bool _showRunTime;

        public bool ShowRunTime
        {
            get => _showRunTime;
            set => this.RaiseAndSetIfChanged(ref _showRunTime, value);
        }

        /// <summary>
        /// Set only for SpinWave, not SpinWave2, and only when the feature status for
        /// SpinWaveQuadrantMode is on.
        /// </summary>
        private bool _showSpinWaveQuadrantMode = false;

        public bool ShowSpinWaveQuadrantMode
        {
            get => _showSpinWaveQuadrantMode;
            set => this.RaiseAndSetIfChanged(ref _showSpinWaveQuadrantMode, value);
        }

        private bool _runtimeDescriptionRobotVisible;

        public bool RuntimeDescriptionRobotVisible
        {
            get => _runtimeDescriptionRobotVisible;
            set => this.RaiseAndSetIfChanged(ref _runtimeDescriptionRobotVisible, value);
        }

        /// <summary>
        /// Stores the services, resolves the two button styles and wires every command; no device
        /// data is read here, so device-dependent state waits for Initialize.
        /// </summary>
        public DurableSettingsContentViewModel(IAppStore store, IAnalyticsService analyticsService, IImageFileForModelNumber imageFileForModelNumber, IThingsService thingsService, IStringProvider stringProvider, IXamarinFormsDevice xamarinFormsDevice, IStringNameForModelType stringNameForModelType, IDeviceUpdater deviceUpdater, IModalPresenter modalPresenter, IMapper mapper, IFeatureStatusService featureStatusService)
        {
            _store = store;
            _analyticsService = analyticsService;
            _thingsService = thingsService;
            _stringProvider = stringProvider;
            _imageFileForModelNumber = imageFileForModelNumber;
            _xamarinFormsDevice = xamarinFormsDevice;
            _deviceUpdater = deviceUpdater;
            _stringNameForModelType = stringNameForModelType;
            _modalPresenter = modalPresenter;
            _mapper = mapper;
            _featureStatusService = featureStatusService;
            // Matches the default _isSpinwaveDryMode of true, so the dry text shows before any
            // device loads.
            WetDryModeText = stringProvider.GetString("spinwave_mode_dry");
            // The styles are resolved before any code that uses them, because the pattern button
            // defaults below and both ToggleCleanModeHelper and UpdateFanSpeedModel read these
            // fields.
            _buttonSelectedStyle = _xamarinFormsDevice.GetStyleFromResources(SelectedStyleName);
            _buttonUnSelectedStyle = _xamarinFormsDevice.GetStyleFromResources(UnSelectedStyleName);
            AutoPatternButtonStyle = _buttonUnSelectedStyle;
            SpotPatternButtonStyle = _buttonUnSelectedStyle;
            QuadrantPatternButtonStyle = _buttonUnSelectedStyle;
            // Exposes the store's loading-spinner projection, which the LoadingStarted and
            // LoadingComplete dispatches in ApplyCommandHandler drive.
            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            // ReactiveUI reports a command as not executable while it is running, so a second tap
            // cannot start a parallel update.
            ApplyCommand = ReactiveCommand.CreateFromTask(ApplyCommandHandler);
            // Cancel only closes the alert and records analytics; local selections are left as
            // they are and nothing is sent to the device.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new CloseErrorAlert(true));
                _analyticsService.TrackEvent(DurableSettingsPage, DurableSettingsClosed);
            });
            RunTimeSelected = ReactiveCommand.Create<int>(ToggleRunTimeSelection);

            // Goes through the property rather than the field so the checkbox image is swapped
            // too.
            DockAfterCleanClicked = ReactiveCommand.Create(() =>
            {
                CheckedDockAfterClean = !CheckedDockAfterClean;
            });

            // Order matters: SelectedUIMode is set first, then the buttons and flags are restyled,
            // then the fan speed list is rebuilt, which resets the fan choice to the new mode's
            // default; for example switching an IconPet from Auto to Spot leaves a single Max item
            // and _selectedFanSpeed becomes High.
            AutoPatternSelectedCommand = ReactiveCommand.Create(() =>
            {
                SelectedUIMode = UIMode.Auto;
                ToggleCleanModeHelper(UIMode.Auto);
                UpdateFanSpeedModel(UIMode.Auto, _currentModelType);
            });

            SpotPatternSelectedCommand = ReactiveCommand.Create(() =>
            {
                SelectedUIMode = UIMode.Spot;
                ToggleCleanModeHelper(UIMode.Spot);
                UpdateFanSpeedModel(UIMode.Spot, _currentModelType);
            });

            QuadrantPatternSelectedCommand = ReactiveCommand.Create(() =>
            {
                SelectedUIMode = UIMode.Quadrant;
                ToggleCleanModeHelper(UIMode.Quadrant);
                UpdateFanSpeedModel(UIMode.Quadrant, _currentModelType);
            });

            // Passes the tapped item through; a null argument is ignored by
            // ToggleFanSpeedSelectedItem.
            SelectFanSpeedCommand = ReactiveCommand.Create<FanSpeedModel>((fanSpeedModel) =>
            {
                ToggleFanSpeedSelectedItem(fanSpeedModel);
            });
        }

        /// <summary>
        /// Looks up the device again rather than relying on data cached at load, so the cleaning
        /// check reflects the state of the device at apply time.
        /// </summary>
        private async Task ApplyCommandHandler()
        {
            ConnectedDevice device = _thingsService.GetThing(_thingName);
            // Cleaning, Starting and Spot are all treated as the robot being busy.
            var deviceIsCleaning = device.OperationMode == OperationStatusType.Cleaning ||
                device.OperationMode == OperationStatusType.Starting ||
                device.OperationMode == OperationStatusType.Spot;

            // A busy robot blocks only a pattern change; sending a new fan speed or run time with
            // the same pattern still goes ahead.
            if (deviceIsCleaning && SelectedUIMode != _currentCleanMode)
            {
                var options = new ModalOptions()
                {
                    ModalKey = "DurableSettingsInProgressErrorModal",
                    TitleToken = "durable_settings_inprogress_error_title",
                    BodyToken = "durable_settings_inprogress_error_body",
                    OptionsTokens = new[] { "ok_button" },
                    ModalIcon = "icon_warning"
                };
                await _modalPresenter.PresentMultiOptionModal(options);
                // Returns before the try, so neither LoadingComplete nor the applied analytics
                // event is dispatched on this path.
                _store.Dispatch(new CloseStopModal(success: false));
                return;
            }

            // Resolved before the try so both the false-result branch and the catch can show the
            // same model-specific body.
            var errorBodyToken = _stringNameForModelType.GetTokenForModelType(StringName.ErrorUpdatingRobotDescription, _currentModelType);
            try
            {
                // The finally block pairs every LoadingStarted with a LoadingComplete, whether the
                // update succeeds, returns false or throws.
                _store.Dispatch(new LoadingStarted());

                var result = false;

                // For SpinWave2 only the fan speed is sent; dock after clean, run time and pattern
                // are left out of SettingsDto.
                if (IsShadowVersion3OrAbove(_currentModelType))
                {
                    var settingsDto = new SettingsDto(_thingName, device.ProductType.ModelType, _selectedFanSpeed);
                    result = await _deviceUpdater.UpdateSettings(settingsDto);
                }
                else
                {
                    // Other models send every setting on the screen, with the run time taken from
                    // the first key marked true.
                    var userConfigDto = new UserConfigDto(_thingName, _selectedFanSpeed, CheckedDockAfterClean, GetSelectedRunTime(), SelectedUIMode, device.ProductType.ModelType);
                    result = await _deviceUpdater.UpdateUserConfig(userConfigDto);
                }

                // Only a true result closes the stop modal with success; a false result leaves it
                // open behind the error modal.
                if (result)
                {
                    _store.Dispatch(new CloseStopModal(success: true));
                }
                else
                {
                    // The key is built from the model description, so for a description D it reads
                    // "D.ErrorUpdatingRobotDescriptionModal".
                    var options = new ModalOptions()
                    {
                        ModalKey = $"{_currentModelType.GetDescription()}.ErrorUpdatingRobotDescriptionModal",
                        TitleToken = "error_dialog_title",
                        BodyToken = errorBodyToken,
                        OptionsTokens = new[] { "ok_button" },
                        ModalIcon = "icon_warning_critical"
                    };

                    await _modalPresenter.PresentMultiOptionModal(options);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the user sees the same modal as for a false result;
                // it is not rethrown.
                StructuredLogger.Error($"{ex}");
                var options = new ModalOptions()
                {
                    ModalKey = $"{_currentModelType.GetDescription()}.ErrorUpdatingRobotDescriptionModal",
                    TitleToken = "error_dialog_title",
                    BodyToken = errorBodyToken,
                    OptionsTokens = new[] { "ok_button" },
                    ModalIcon = "icon_warning_critical"
                };

                await _modalPresenter.PresentMultiOptionModal(options);
            }
            finally
            {
                _store.Dispatch(new LoadingComplete());
                // Runs on success and on failure alike, so this event counts attempts, not
                // successful applies.
                _analyticsService.TrackEvent(DurableSettingsPage, DurableSettingsApplied);
            }
        }

        /// <summary>
        /// Builds a fresh list of fan speed or dispense rate buttons for the given mode and model,
        /// and marks the mode's default; a combination with no case, such as Quadrant with IconPet,
        /// gives an empty list and leaves _selectedFanSpeed unchanged.
        /// </summary>
        private void UpdateFanSpeedModel(UIMode Mode, ModelType modelType)
        {
            var fanSpeeds = new List<FanSpeedModel>();
            FanSpeedModel selectedFanSpeed = null;

            switch (Mode)
            {
                case UIMode.Quadrant:
                    switch (modelType)
                    {
                        case ModelType.SpinWave:
                        case ModelType.SpinWave2:
                            // Dry mode shows fan icons and wet mode shows dispense-rate icons, but
                            // both use the same FanSpeedType values, so a mapped dispense rate can
                            // be matched against either list.
                            if (_isSpinwaveDryMode)
                            {
                                fanSpeeds.Add(new FanSpeedModel("icon_white_mode_normal",
                                    "LowModeButton",
                                    _stringProvider.GetString("robot_setting_low"),
                                    modelType,
                                    FanSpeedType.Low,
                                    _buttonUnSelectedStyle));
                                // Mid is the default choice in the three-button lists.
                                selectedFanSpeed = new FanSpeedModel("icon_white_mode_medium_icon_pet",
                                    "MidModeButton",
                                    _stringProvider.GetString("robot_setting_mid"),
                                    modelType,
                                    FanSpeedType.Mid,
                                    _buttonSelectedStyle);
                                fanSpeeds.Add(selectedFanSpeed);
                                fanSpeeds.Add(new FanSpeedModel("icon_white_mode_turbo",
                                    "MaxModeButton",
                                    _stringProvider.GetString("robot_setting_max"),
                                    modelType,
                                    FanSpeedType.High,
                                    _buttonUnSelectedStyle));
                            }
                            else
                            {
                                // Wet mode uses dispense-rate icons with the same labels and speed
                                // values as the dry list.
                                fanSpeeds.Add(new FanSpeedModel("dispense_rate_1",
                                    "LowModeButton",
                                    _stringProvider.GetString("robot_setting_low"),
                                    modelType,
                                    FanSpeedType.Low,
                                    _buttonUnSelectedStyle));
                                selectedFanSpeed = new FanSpeedModel("dispense_rate_2",
                                    "MidModeButton",
                                    _stringProvider.GetString("robot_setting_mid"),
                                    modelType,
                                    FanSpeedType.Mid,
                                    _buttonSelectedStyle);
                                fanSpeeds.Add(selectedFanSpeed);
                                fanSpeeds.Add(new FanSpeedModel("dispense_rate_3",
                                    "MaxModeButton",
                                    _stringProvider.GetString("robot_setting_max"),
                                    modelType,
                                    FanSpeedType.High,
                                    _buttonUnSelectedStyle));
                            }
                            break;
                    }
                    break;
                case UIMode.Auto:
                    switch (modelType)
                    {
                        case ModelType.IconPet:
                        case ModelType.CleanView:
                        case ModelType.EV775:
                            fanSpeeds.Add(new FanSpeedModel("icon_white_mode_normal",
                                "LowModeButton",
                                _stringProvider.GetString("robot_setting_low"),
                                modelType,
                                FanSpeedType.Low,
                                _buttonUnSelectedStyle));
                            selectedFanSpeed = new FanSpeedModel("icon_white_mode_medium_icon_pet",
                                "MidModeButton",
                                _stringProvider.GetString("robot_setting_mid"),
                                modelType,
                                FanSpeedType.Mid,
                                _buttonSelectedStyle);
                            fanSpeeds.Add(selectedFanSpeed);
                            fanSpeeds.Add(new FanSpeedModel("icon_white_mode_turbo",
                                "MaxModeButton",
                                _stringProvider.GetString("robot_setting_max"),
                                modelType,
                                FanSpeedType.High,
                                _buttonUnSelectedStyle));
                            break;
                        case ModelType.SpinWave:
                        case ModelType.SpinWave2:
                            if (_isSpinwaveDryMode)
                            {
                                fanSpeeds.Add(new FanSpeedModel("icon_white_mode_normal",
                                    "LowModeButton",
                                    _stringProvider.GetString("robot_setting_low"),
                                    modelType,
                                    FanSpeedType.Low,
                                    _buttonUnSelectedStyle));

                                selectedFanSpeed = new FanSpeedModel("icon_white_mode_medium_icon_pet",
                                    "MidModeButton",
                                    _stringProvider.GetString("robot_setting_mid"),
                                    modelType,
                                    FanSpeedType.Mid,
                                    _buttonSelectedStyle);

                                fanSpeeds.Add(selectedFanSpeed);

                                fanSpeeds.Add(new FanSpeedModel("icon_white_mode_turbo",
                                    "MaxModeButton",
                                    _stringProvider.GetString("robot_setting_max"),
                                    modelType,
                                    FanSpeedType.High,
                                    _buttonUnSelectedStyle));
                            }
                            else
                            {
                                fanSpeeds.Add(new FanSpeedModel("dispense_rate_1",
                                    "LowModeButton",
                                    _stringProvider.GetString("robot_setting_low"),
                                    modelType,
                                    FanSpeedType.Low,
                                    _buttonUnSelectedStyle));

                                selectedFanSpeed = new FanSpeedModel("dispense_rate_2",
                                    "MidModeButton",
                                    _stringProvider.GetString("robot_setting_mid"),
                                    modelType,
                                    FanSpeedType.Mid,
                                    _buttonSelectedStyle);

                                fanSpeeds.Add(selectedFanSpeed);

                                fanSpeeds.Add(new FanSpeedModel("dispense_rate_3",
                                    "MaxModeButton",
                                    _stringProvider.GetString("robot_setting_max"),
                                    modelType,
                                    FanSpeedType.High,
                                    _buttonUnSelectedStyle));
                            }
                            break;
                        // SmartClean1 gets two buttons in Auto, with Normal (Low) as the default
                        // and Turbo (High) as the other choice.
                        case ModelType.SmartClean1:
                            // Built with the unselected style, which does not matter because every
                            // item is reset below and the default is restyled by
                            // ToggleFanSpeedSelectedItem.
                            selectedFanSpeed = new FanSpeedModel("icon_white_mode_normal",
                                "NormalModeButton",
                                _stringProvider.GetString("robot_settings_fan_speed_normal"),
                                modelType,
                                FanSpeedType.Low,
                                _buttonUnSelectedStyle);
                            fanSpeeds.Add(selectedFanSpeed);
                            fanSpeeds.Add(new FanSpeedModel("icon_white_mode_turbo",
                                "TurboModeButton",
                                _stringProvider.GetString("robot_settings_fan_speed_turbo"),
                                modelType,
                                FanSpeedType.High,
                                _buttonUnSelectedStyle));
                            break;
                    }
                    break;
                case UIMode.Spot:
                    switch (modelType)
                    {
                        // In Spot each model gets a single High button, so the fan choice is
                        // fixed.
                        case ModelType.SmartClean1:
                            selectedFanSpeed = new FanSpeedModel("icon_white_mode_turbo",
                                "TurboModeButton",
                                _stringProvider.GetString("robot_settings_fan_speed_turbo"),
                                modelType,
                                FanSpeedType.High,
                                _buttonUnSelectedStyle);
                            fanSpeeds.Add(selectedFanSpeed);
                            break;
                        case ModelType.IconPet:
                        case ModelType.CleanView:
                        case ModelType.EV775:
                            selectedFanSpeed = new FanSpeedModel("icon_white_mode_turbo",
                                "MaxModeButton",
                                _stringProvider.GetString("robot_setting_max"),
                                modelType,
                                FanSpeedType.High,
                                _buttonSelectedStyle);
                            fanSpeeds.Add(selectedFanSpeed);
                            break;
                        case ModelType.SpinWave:
                        case ModelType.SpinWave2:
                            if (_isSpinwaveDryMode)
                            {
                                selectedFanSpeed = new FanSpeedModel("icon_white_mode_turbo",
                                    "MaxModeButton",
                                    _stringProvider.GetString("robot_setting_max"),
                                    modelType,
                                    FanSpeedType.High,
                                    _buttonSelectedStyle);
                                fanSpeeds.Add(selectedFanSpeed);
                            }
                            else
                            {
                                selectedFanSpeed = new FanSpeedModel("dispense_rate_3",
                                    "MaxModeButton",
                                    _stringProvider.GetString("robot_setting_max"),
                                    modelType,
                                    FanSpeedType.High,
                                    _buttonSelectedStyle);
                                fanSpeeds.Add(selectedFanSpeed);
                            }
                            break;
                    }
                    break;
            }

            // Resets every item whatever style its constructor received, so the style arguments
            // above never decide what shows; only the toggle below picks the highlighted item.
            fanSpeeds.ForEach(x => x.Style = _buttonUnSelectedStyle);
            // Assigned before the toggle because ToggleFanSpeedSelectedItem iterates FanSpeeds.
            FanSpeeds = fanSpeeds;

            // Null when the mode and model had no case, leaving no item highlighted.
            if (selectedFanSpeed is not null)
            {
                ToggleFanSpeedSelectedItem(selectedFanSpeed);
            }
        }

        /// <summary>
        /// Copies a connected device into the screen state; a null device changes nothing, so all
        /// properties keep their defaults.
        /// </summary>
        private void UpdateCurrentDevice(ConnectedDevice device)
        {
            if (device is not null)
            {
                // Model type and dry mode are set first because the text, visibility flags and fan
                // list below all depend on them.
                _currentModelType = device.ProductType.ModelType;
                // Dry means the device reports no clean tank.
                _isSpinwaveDryMode = !device.CleanTankPresent;
                if (_isSpinwaveDryMode)
                {
                    WetDryModeText = _stringProvider.GetString("spinwave_mode_dry");
                    // The image name is built from the model description, so for a description D
                    // the file becomes "illustration_D_dry".
                    WetDryModeImage.File = $"illustration_{_currentModelType.GetDescription()}_dry";

                }
                else
                {
                    WetDryModeText = _stringProvider.GetString("spinwave_mode_wet");
                    WetDryModeImage.File = $"illustration_{_currentModelType.GetDescription()}_wet";
                }
                // The mapped mode is kept here as the device's mode and again in SelectedUIMode
                // below as the editable choice.
                _currentCleanMode = _mapper.Map<UIMode>(device);
                // The wet/dry section shows only for the two SpinWave models, and pattern
                // selection is hidden only for SpinWave2.
                WetDryModeIsVisible = _currentModelType == ModelType.SpinWave || _currentModelType == ModelType.SpinWave2;
                PatternSelectIsVisible = _currentModelType != ModelType.SpinWave2;
                // Computed before ToggleCleanModeHelper, which reads it for the disclaimer and the
                // robot run-time description.
                _robotVisible = getRobotVisibilityStatus(_currentModelType);
                // Assigned through the property so the checkbox image matches the device.
                CheckedDockAfterClean = device.ReturnToDock;
                _thingName = device.ThingName;
                SelectedUIMode = _mapper.Map<UIMode>(device);
                ToggleCleanModeHelper(SelectedUIMode);
                // Building the list picks the mode's default, which the lines below replace with
                // the device's actual speed.
                UpdateFanSpeedModel(SelectedUIMode, _currentModelType);
                _selectedFanSpeed = device.FanSpeed;
                // For a SpinWave model in wet mode, the device's fluid dispense rate, mapped to a
                // FanSpeedType, stands as the selection instead of its fan speed.
                if (WetDryModeIsVisible)
                {
                    _selectedFluidDispenseRate = device.FluidDispenseRate;
                    if (!_isSpinwaveDryMode)
                    {
                        _selectedFanSpeed = _mapper.Map<FanSpeedType>(_selectedFluidDispenseRate);
                    }
                }
                // If no item has the device's speed, FirstOrDefault returns null and the toggle
                // does nothing, so the default highlight from UpdateFanSpeedModel stays.
                ToggleFanSpeedSelectedItem(FanSpeeds.FirstOrDefault(f => f.FanSpeed == _selectedFanSpeed));
                // A clean duration that is not one of the dictionary keys leaves the current
                // run-time selection as it is.
                ToggleRunTimeSelection(device.CleanDuration);
                // SpinWave borrows the IconPet spot pattern image; every other model, SpinWave2
                // included, uses its own.
                var imageModelType = _currentModelType == ModelType.SpinWave ? ModelType.IconPet : _currentModelType;
                SpotImage = (FileImageSource)_imageFileForModelNumber.GetProductSpecificImageFileName(ImageName.SpotPatternImage, imageModelType, ModelColor.Unspecified);
                ShowSpinWaveQuadrantMode = _currentModelType == ModelType.SpinWave && _featureStatusService.GetStatus("SpinWaveQuadrantMode");
            }
        }

        /// <summary>
        /// Highlights one item and records its speed as the value to apply; null is ignored, and
        /// FanSpeeds must already be set because every item in it is reset first.
        /// </summary>
        public void ToggleFanSpeedSelectedItem(FanSpeedModel fanSpeedsModel)
        {
            if(fanSpeedsModel is null)
            {
                return;
            }

            FanSpeeds.ForEach(x => x.Style = _buttonUnSelectedStyle);
            fanSpeedsModel.Style = _buttonSelectedStyle;

            _selectedFanSpeed = fanSpeedsModel.FanSpeed;
        }

        /// <summary>
        /// Derives the button styles and visibility flags from the mode and the loaded model; for
        /// example Spot on a SmartClean1 whose _robotVisible is true gives the Spot button
        /// selected, CanDockAfterClean false, ShowDisclaimer false, ShowRunTime false, and both
        /// run-time descriptions visible.
        /// </summary>
        private void ToggleCleanModeHelper(UIMode mode)
        {
            QuadrantPatternButtonStyle = (mode == UIMode.Quadrant) ? _buttonSelectedStyle : _buttonUnSelectedStyle;
            SpotPatternButtonStyle = (mode == UIMode.Spot) ? _buttonSelectedStyle : _buttonUnSelectedStyle;
            AutoPatternButtonStyle = (mode == UIMode.Auto) ? _buttonSelectedStyle : _buttonUnSelectedStyle;
            // Dock after clean can be changed only in Auto on an IconPet.
            CanDockAfterClean = mode == UIMode.Auto && _currentModelType == ModelType.IconPet;
            ShowDisclaimer = (mode != UIMode.Spot) && _robotVisible;
            RuntimeDescriptionSmartcleanVisible = (mode == UIMode.Spot) && (_currentModelType == ModelType.SmartClean1);
            ShowRunTime = mode == UIMode.Auto && _currentModelType == ModelType.SmartClean1;
            RuntimeDescriptionRobotVisible = (mode == UIMode.Spot) && _robotVisible;
        }

        /// <summary>
        /// Returns the first key marked true, or 30 when none is; ToggleRunTimeSelection keeps one
        /// key true, so a key set with none true arises only when the whole dictionary has been
        /// replaced through the setter.
        /// </summary>
        private int GetSelectedRunTime()
        {
            var selected = 30;
            foreach (var key in RunTimeSelections.Keys.ToList())
            {
                if (RunTimeSelections[key])
                {
                    return key;
                }
            }
            return selected;
        }

        /// <summary>
        /// Makes the given time the only selected key; a time that is not a key, such as 90, is
        /// ignored and raises nothing.
        /// </summary>
        public void ToggleRunTimeSelection(int time)
        {
            if (RunTimeSelections.ContainsKey(time))
            {
                // The keys are copied to a list first so the loop does not enumerate the
                // collection it writes to.
                foreach(var key in RunTimeSelections.Keys.ToList())
                {
                    RunTimeSelections[key] = false;
                }

                RunTimeSelections[time] = true;

                // Raised by hand because the dictionary was changed in place and its reference is
                // the same, so no setter would notice.
                this.RaisePropertyChanged(nameof(RunTimeSelections));
            }
        }

        /// <summary>
        /// Posts the device load to the main thread because it sets bindable properties; the call
        /// returns before the load runs, so the state is not populated when Initialize returns.
        /// </summary>
        public void Initialize(string thingName)
        {
            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                UpdateCurrentDevice(_thingsService.GetThing(thingName));
            });
        }

        /// <summary>
        /// True only for the six listed model types; the list is rebuilt on each call.
        /// </summary>
        public bool getRobotVisibilityStatus(ModelType currentType)
        {
            var ModelTypes = new List<ModelType>() { ModelType.IconPet, ModelType.SmartClean1, ModelType.CleanView, ModelType.EV775, ModelType.SpinWave, ModelType.SpinWave2 };

            return ModelTypes.Contains(currentType);
        }

        /// <summary>
        /// Only SpinWave2 counts here, and this choice decides whether ApplyCommandHandler sends a
        /// SettingsDto or a UserConfigDto.
        /// </summary>
        public bool IsShadowVersion3OrAbove(ModelType modelType)
        {
            return modelType == ModelType.SpinWave2;
        }
    }
}
