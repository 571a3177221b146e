/*
 * Backs a settings page for one connected robot, here called a durable: it mirrors the device's
 * name, numbers, connection state, volume, timezone and UI language into bindable properties, and
 * turns user actions into store dispatches or service calls. The constructor builds the commands
 * and derived properties, and Initialize(thingName) must run next to create the device and
 * timezone streams and load the replenishable thing. Activation then watches the device's
 * capabilities for language options. The device stream, the timezone stream and a two-second OTA
 * polling timer share CurrentConnectedDevice, ThingName and a poll counter. Their side effects run
 * only while a view subscribes to them.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reflection;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;

using System.Linq.Expressions;
using Obroria.Redux.Actions;
using Obroria.Redux;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.Redux.Actions.RobotSettingsWarrantyPage;
using Obroria.RobotCore.AppLogging;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.ProductUpdates;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Status;
using Obroria.Ui.Modals;
using Obroria.Utils;
using DynamicData;
using ReactiveUI;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using StructuredLogging;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.RobotCore.DashReplenishment;
using FFImageLoading.Forms;
using System.Diagnostics;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Obroria.RobotCore.Api;
using static StructuredLogging.StructuredLog;
using static StructuredLogging.StructuredLogger;

namespace Obroria.ViewModels
{
    public class ManageDurableViewModel : ReactiveObject, IActivatableViewModel, IContainerInitializable<string>
    {
        /// <summary>
        /// Localized placeholder shown for model, base model and serial numbers when the device
        /// reports none. It is loaded once in the constructor.
        /// </summary>
        private readonly string dataUnknownLabel;
        /// <summary>
        /// Display name used when the device's own name is null, empty or whitespace.
        /// </summary>
        private readonly string aRobotWithNoName;

        /// <summary>
        /// Region cache. While it is null or empty, each device emission asks the user service
        /// again, so the lookup repeats until a non-empty value comes back.
        /// </summary>
        private string _userRegion = null;
        private readonly IModalPresenter _modalPresenter;
        private readonly IReplenishableThingRepository _replenishableThingRepository;
        private readonly IStringProvider _stringProvider;
        private readonly IThingsService _thingsService;
        private readonly IStringNameForModelType _stringNameForModelType;
        private readonly IImageFileForModelNumber _imageFileForModelNumber;
        private readonly IAppStore _store;
        private readonly IThingCapabilitiesRepository _capabilitiesRepository;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly IProductService _productService;
        private readonly IUserService _userService;
        private readonly IDeviceUpdater _deviceUpdater;
        private readonly ICloudFirmwareUpdater _cloudFirmwareUpdater;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        /// <summary>
        /// Used only by GetAlexaEnabled to fetch the Alexa skill status.
        /// </summary>
        private IObroriaApi _obroriaApi;

        /// <summary>
        /// All commands are created in the constructor. SaveDurableLanguageCommand must exist
        /// before activation and before LoadingSpinnerVisibleObservable is built, because both read
        /// its IsExecuting stream.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        public ReactiveCommand<Unit, Unit> EditDurableNameCommand;
        public ReactiveCommand<Unit, Unit> CancelDurableNameCommand;
        public ReactiveCommand<Unit, Unit> SaveDurableNameCommand;
        public ReactiveCommand<Unit, Unit> DashReplenishmentSelectedCommand;
        public ReactiveCommand<Unit, Unit> ReplenishmentManagementSelectedCommand;
        public ReactiveCommand<Unit, Unit> FirmwareSelectedCommand;
        public ReactiveCommand<Unit, Unit> WarrantySelectedCommand;
        public ReactiveCommand<Unit, Unit> RemoveRobotSelectedCommand;
        public ReactiveCommand<Unit, Unit> FactoryResetSelectedCommand;
        public ReactiveCommand<Unit, Unit> HelpAndSupportSelectedCommand;
        public ReactiveCommand<Unit, Unit> WifiSettingsSelectedCommand;
        public ReactiveCommand<Unit, Unit> RobotLanguageSelectedCommand;
        public ReactiveCommand<Unit, Unit> SaveTimezoneCommand;
        public ReactiveCommand<Unit, Unit> SaveDurableLanguageCommand;
        /// <summary>
        /// Emits true while the store's global spinner flag is set or a language save is running.
        /// </summary>
        public IObservable<bool> LoadingSpinnerVisibleObservable { get; set; }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();
        /// <summary>
        /// Null until Initialize runs. Its per-emission side effects update most of the page's
        /// properties, but only while something is subscribed.
        /// </summary>
        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; set; }
        public IObservable<string[]> TimezoneListObservable { get; set; }
        public IObservable<FirmwareObject> FirmwareObjectObservable { get; set; }
        public IObservable<bool> DisableOfflineItemsObservable { get; set; }
        /// <summary>
        /// Created lazily by GetFirmwareUpdateProgressObservable and then reused for every later
        /// call.
        /// </summary>
        public IObservable<long> FirmwareUpdateProgressRefresher { get; set; }

        /// <summary>
        /// Lets the device stream set the volume slider on its first emission and afterwards only
        /// when the connection state flips, so ordinary device updates don't overwrite a value the
        /// user is dragging.
        /// </summary>
        private bool _hasInitializedVolume = false;

        /// <summary>
        /// Stays IconPet until the first device emission sets it. It picks the product-specific
        /// tokens for error modals and the model sent with volume settings.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;

        /// <summary>
        /// The enabled/disabled colour properties are switched between the palette fields below by
        /// the side effect in DisableOfflineItemsObservable.
        /// </summary>
        public Color EnabledDisabledBackgroundColor {
            get{ return _enabledDisabledBackgroundColor;}
            set{ this.RaiseAndSetIfChanged(ref _enabledDisabledBackgroundColor, value);}
        }
        public Color EnabledDisabledArrowColor {
            get { return _enabledDisabledArrowColor; }
            set { this.RaiseAndSetIfChanged(ref _enabledDisabledArrowColor, value); }
        }

        /// <summary>
        /// Palette pairs selected by network state; the Enabled value is used when online and the
        /// Disabled value when offline.
        /// </summary>
        public Color EnabledBackgroundColor = Color.White;
        public Color DisabledBackgroundColor = ObroriaColor.InactiveWhite;

        public Color EnabledDisabledLabelColor
        {
            get { return _enabledDisabledLabelColor; }
            set { this.RaiseAndSetIfChanged(ref _enabledDisabledLabelColor, value); }
        }

        public Color EnabledDisabledSliderColor
        {
            get { return _enabledDisabledSliderColor; }
            set { this.RaiseAndSetIfChanged(ref _enabledDisabledSliderColor, value); }
        }

        public Color EnabledLabelColor = ObroriaColor.DarkGray;
        public Color DisabledLabelColor = ObroriaColor.Gray;

        public Color EnabledArrowColor = ObroriaColor.Cyan;
        public Color DisabledArrowColor = ObroriaColor.InactiveCyan;

        public ConnectedDevice CurrentConnectedDevice {
            get { return _currentConnectedDevice; }
            set { this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value); }
        }

        public string DurableName {
            get { return _durableName; }
            set { this.RaiseAndSetIfChanged(ref _durableName, value); }
        }

        public string RobotLanguageLabel {
            get { return _robotLanguageLabel; }
            set { this.RaiseAndSetIfChanged(ref _robotLanguageLabel, value); }
        }

        public string RemoveDurableLabel {
            get { return _removeDurableInternational; }
            set { this.RaiseAndSetIfChanged(ref _removeDurableInternational, value); }
        }

        public string EditedDurableName {
            get { return _editedDurableName; }
            set { this.RaiseAndSetIfChanged(ref _editedDurableName, value); }
        }

        public string DurableModelNumber {
            get { return _durableModelNumber; }
            set { this.RaiseAndSetIfChanged(ref _durableModelNumber, value); }
        }

        public string DurableBaseModelNumber {
            get { return _durableBaseModelNumber; }
            set { this.RaiseAndSetIfChanged(ref _durableBaseModelNumber, value); }
        }

        public string DurableSerialNumber {
            get { return _durableSerialNumber; }
            set { this.RaiseAndSetIfChanged(ref _durableSerialNumber, value); }
        }

        public string ThingName {
            get { return _thingName; }
            set { this.RaiseAndSetIfChanged(ref _thingName, value); }
        }

        /// <summary>
        /// Entering edit mode copies DurableName into EditedDurableName before raising the change,
        /// so the editor opens prefilled. Leaving edit mode keeps whatever was typed.
        /// </summary>
        public bool IsEditingDurableName {
            get { return _isEditingDurableName; }
            set
            {
                if (value)
                {
                    EditedDurableName = DurableName;
                }

                this.RaiseAndSetIfChanged(ref _isEditingDurableName, value);
            }
        }

        public bool StatusIsVisible {
            get { return _statusIsVisible; }
            set { this.RaiseAndSetIfChanged(ref _statusIsVisible, value); }
        }

        public bool FirmwareIsVisible {
            get { return _firmwareIsVisible; }
            set { this.RaiseAndSetIfChanged(ref _firmwareIsVisible, value); }
        }

        public string[] AvailableTimezones {
            get { return _availableTimezones; }
            set { this.RaiseAndSetIfChanged(ref _availableTimezones, value); }
        }

        public int SelectedTimezone {
            get { return _selectedTimezone; }
            set { this.RaiseAndSetIfChanged(ref _selectedTimezone, value); }
        }

        public bool TimezonePickerEnabled {
            get { return _timeZonePickerEnabled; }
            set { this.RaiseAndSetIfChanged(ref _timeZonePickerEnabled, value); }
        }

        public ImageSource DurableImage {
            get { return _durableImage; }
            set { this.RaiseAndSetIfChanged(ref _durableImage, value); }
        }

        public ImageSource VolumeStatusImage {
            get { return _volumeStatusImage; }
            set { this.RaiseAndSetIfChanged(ref _volumeStatusImage, value); }
        }
        public bool CanChangeDurableLanguage {
            get { return _canChangeDurableLanguage; }
            set { this.RaiseAndSetIfChanged(ref _canChangeDurableLanguage, value); }
        }

        public LanguageOption[] DurableLanguageOptions {
            get => _durableLanguageOptions;
            set => this.RaiseAndSetIfChanged(ref _durableLanguageOptions, value);
        }

        /// <summary>
        /// The helper is assigned only inside the activation block, so this property can be read
        /// only after the view has activated.
        /// </summary>
        public string[] DurableLanguageNames => _durableLanguageNames.Value;

        public int SelectedDurableLanguageIndex {
            get => _selectedDurableLanguageIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedDurableLanguageIndex, value);
        }

        /// <summary>
        /// The helper is assigned only on activation. It combines whether options exist with
        /// whether a language save is running.
        /// </summary>
        public bool DurableLanguagePickerEnabled => _durableLanguagePickerEnabled.Value;

        public bool IsDrsEnabled {
            get { return _isDrsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _isDrsEnabled, value); }
        }

        public bool IsReplenishmentManagementEnabled {
            get { return _isReplenishmentManagementEnabled; }
            set { this.RaiseAndSetIfChanged(ref _isReplenishmentManagementEnabled, value); }
        }

        public int RobotVolumeSliderValue {
            get { return _robotVolumeSliderValue; }
            set { this.RaiseAndSetIfChanged(ref _robotVolumeSliderValue, value); }
        }

        public bool AreRobotVoiceSettingsVisible {
            get { return _areRobotVolumeSettingsVisible; }
            set { this.RaiseAndSetIfChanged(ref _areRobotVolumeSettingsVisible, value); }
        }

        public bool IsSliderEnabled {
            get { return _isSliderEnabled; }
            set { this.RaiseAndSetIfChanged(ref _isSliderEnabled, value); }
        }

        /// <summary>
        /// The helper is built in the constructor, from either the Alexa link state or the
        /// replenishable thing's registration flag.
        /// </summary>
        public string DashReplenishmentCommandLabel => _dashReplenishmentCommandLabel.Value;

        public ReplenishableThing ReplenishableThing {
            get {return _replenishableThing;}
            set {this.RaiseAndSetIfChanged(ref _replenishableThing, value);}
        }

        public string LanguageUpdateLabel {
            get => _languageUpdateLabel;
            set => this.RaiseAndSetIfChanged(ref _languageUpdateLabel, value);
        }

        public bool LanguageUpdateInProgress {
            get => _languageUpdateInProgress;
            set => this.RaiseAndSetIfChanged(ref _languageUpdateInProgress, value);
        }

        public bool LanguageUpdateButtonEnabled {
            get => _languageUpdateButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _languageUpdateButtonEnabled, value);
        }

        public bool AlexaEnabled {
            get {return _alexaEnabled;}
            set {this.RaiseAndSetIfChanged(ref _alexaEnabled, value);}
        }

        public string CurrLanguage {
            get { return _currLanguage; }
            set { this.RaiseAndSetIfChanged(ref _currLanguage, value); }
        }

        /// <summary>
        /// The raw serial from the device, with no placeholder substitution and no change
        /// notification. It is passed to the product-registration lookup.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Counts polling-timer ticks. The first three ticks after a reset poll unconditionally,
        /// and later ticks poll only while a language update is in progress. Each device emission
        /// resets it to 0.
        /// </summary>
        private int _languageUpdatePollCount = 0;

        public EmbeddedResourceImageSource InProgressImageSource {
            get => _inProgressImageSource;
            set => this.RaiseAndSetIfChanged(ref _inProgressImageSource, value);
        }

        /// <summary>
        /// Both start in the inactive colours until the network observable emits its first value.
        /// </summary>
        private Color _enabledDisabledBackgroundColor = ObroriaColor.InactiveWhite;
        private Color _enabledDisabledArrowColor = ObroriaColor.InactiveCyan;
        private Color _enabledDisabledLabelColor;
        private Color _enabledDisabledSliderColor;

        private ConnectedDevice _currentConnectedDevice;

        private string _durableName = string.Empty;
        private string _durableModelNumber;
        private string _durableBaseModelNumber;
        private string _durableSerialNumber;
        private string _thingName;
        private string _robotLanguageLabel = string.Empty;
        private string _removeDurableInternational = string.Empty;
        private string _editedDurableName = string.Empty;
        private bool _isEditingDurableName = false;
        private bool _statusIsVisible = false;
        private bool _firmwareIsVisible = false;

        private string[] _availableTimezones;
        private int _selectedTimezone = 0;
        private bool _timeZonePickerEnabled;

        private ImageSource _durableImage;
        private ImageSource _volumeStatusImage;

        private bool _canChangeDurableLanguage;
        private LanguageOption[] _durableLanguageOptions;
        private ObservableAsPropertyHelper<string[]> _durableLanguageNames;
        /// <summary>
        /// -1 means nothing is selected. SaveDurableLanguageCommand does nothing in that state.
        /// </summary>
        private int _selectedDurableLanguageIndex = -1;
        private ObservableAsPropertyHelper<bool> _durableLanguagePickerEnabled;

        private bool _isDrsEnabled;
        private bool _isReplenishmentManagementEnabled;

        private int _robotVolumeSliderValue = 0;
        private bool _areRobotVolumeSettingsVisible;
        private bool _isSliderEnabled;

        private ObservableAsPropertyHelper<string> _dashReplenishmentCommandLabel;
        private ReplenishableThing _replenishableThing;

        private string _languageUpdateLabel = string.Empty;
        private bool _languageUpdateInProgress = false;
        private bool _languageUpdateButtonEnabled = false;
        private EmbeddedResourceImageSource _inProgressImageSource;

        private bool _alexaEnabled = false;
        /// <summary>
        /// Backing field for CurrLanguage. UpdateLanguageOtaProgress reads it right after setting
        /// CurrLanguage to decide whether to fall back.
        /// </summary>
        public string _currLanguage = string.Empty;

        /// <summary>
        /// Stores the services, then wires the activation block, the derived properties, the
        /// offline colour switch and every command. Nothing here touches the device yet, because
        /// the device streams are created later in Initialize.
        /// </summary>
        public ManageDurableViewModel(IAppStore store,
                                      IStringProvider stringProvider,
                                      IStringNameForModelType stringNameForModelType,
                                      IImageFileForModelNumber imageFileForModelNumber,
                                      IReplenishableThingRepository replenishableThingRepository,
                                      IThingsService thingsService,
                                      IThingCapabilitiesRepository capabilitiesRepository,
                                      IModalPresenter modalPresenter,
                                      IFeatureStatusService featureStatusService,
                                      IDeviceUpdater deviceUpdater,
                                      IProductService productService,
                                      IUserService userService,
                                      ICloudFirmwareUpdater cloudFirmwareUpdater,
                                      IXamarinFormsDevice xamarinFormsDevice,
                                      IObroriaApi obroriaApi)
        {
            _modalPresenter = modalPresenter;
            _replenishableThingRepository = replenishableThingRepository;
            _stringProvider = stringProvider;
            _thingsService = thingsService;
            _stringNameForModelType = stringNameForModelType;
            _imageFileForModelNumber = imageFileForModelNumber;
            _featureStatusService = featureStatusService;
            _store = store;
            _capabilitiesRepository = capabilitiesRepository;
            _productService = productService;
            _userService = userService;
            _deviceUpdater = deviceUpdater;
            _cloudFirmwareUpdater = cloudFirmwareUpdater;
            _xamarinFormsDevice = xamarinFormsDevice;

            _obroriaApi = obroriaApi;
            // The DrsThroughAlexa flag is read once here. It decides the replenishment label
            // source, the branch taken by DashReplenishmentSelectedCommand, and whether activation
            // fetches the Alexa status.
            var isDrsThroughAlexa = _featureStatusService.GetStatus("DrsThroughAlexa");

            dataUnknownLabel = _stringProvider.GetString("data_unknown_label");
            aRobotWithNoName = _stringProvider.GetString("control_bar_robot_name_empty");

            // Writes the backing field directly. No change notification is needed because no
            // bindings exist yet during construction.
            _robotLanguageLabel = stringProvider.GetString("robot_language_label") + ":";
            // Everything in this block is disposed on deactivation and rebuilt on each activation,
            // including the two property helpers assigned here.
            this.WhenActivated(disposable =>
            {
                if(isDrsThroughAlexa)
                {
                    // Fetches the Alexa link status and applies the result on the UI thread.
                    // GetAlexaEnabled also sets the property itself before returning.
                    GetAlexaEnabled().ToObservable().ObserveOn(RxApp.MainThreadScheduler).Subscribe(enabled => AlexaEnabled = enabled).DisposeWith(disposable);
                }

                // Maps each supported language to its localized name. Compact drops null option
                // arrays, so the names keep their last value until options arrive.
                _durableLanguageNames = this.WhenAnyValue(vm => vm.DurableLanguageOptions)
                    .Compact().Select(languageOptions =>
                        languageOptions.Select(l => stringProvider.GetString(l.LanguageNameToken)).ToArray())
                    .ToProperty(this, vm => vm.DurableLanguageNames).DisposeWith(disposable);

                // Example: three options and no save running gives true; a save running or null or
                // empty options gives false. The picker is locked while a save is in flight.
                _durableLanguagePickerEnabled =
                    this.WhenAnyValue(vm => vm.DurableLanguageOptions)
                        .Select(options => options?.Any() ?? false).CombineLatest(
                            this.SaveDurableLanguageCommand.IsExecuting, (hasOptions, isSaving)
                                => hasOptions && !isSaving).ToProperty(this, vm => vm.DurableLanguagePickerEnabled).DisposeWith(disposable);

                // ThingName is read when activation happens, so Initialize must have set it before
                // the view activates, or the wrong key is watched.
                _capabilitiesRepository.Capabilities.Watch(ThingName).Subscribe(async change =>
                    {
                        var capabilities = change.Current;
                        // When the capability or its language list is missing, the existing
                        // options and CanChangeDurableLanguage are left as they were.
                        var changeLanguageCapability = capabilities.GetCapability<ChangeDurableUILanguageCapability>();
                        if (changeLanguageCapability?.SupportedLanguages != null)
                        {
                            DurableLanguageOptions = changeLanguageCapability.SupportedLanguages;
                            CanChangeDurableLanguage = true;

                            // Waits for the first non-null device, which may already be set, then
                            // preselects the device's current language. If that code is not among
                            // the options, IndexOf gives -1 and the selection is left unchanged.
                            var connectedDevice = await this.WhenAnyValue(vm => vm.CurrentConnectedDevice).Compact().FirstAsync();
                            var currentDurableUILanguageIndex = DurableLanguageOptions.IndexOf(l => l.LanguageCode == connectedDevice.DurableUILanguage);
                            if (currentDurableUILanguageIndex >= 0) {
                                SelectedDurableLanguageIndex = currentDurableUILanguageIndex;
                            }
                        }
                    }).DisposeWith(disposable);
            });
            // Becomes true once Initialize has loaded a non-null replenishable thing. It gates
            // DashReplenishmentSelectedCommand.
            _hasReplenishableThing = this
                .WhenAnyValue(vm => vm.ReplenishableThing)
                .Select(r => r != null)
                .ToProperty(this, vm => vm.HasReplenishableThing);
            // The same two tokens are used on both branches; only the source of the manage versus
            // set-up choice differs.
            if(isDrsThroughAlexa)
            {
                _dashReplenishmentCommandLabel = this.WhenAnyValue(vm => vm.AlexaEnabled)
                    .Select(e => stringProvider.GetString(e ? "product_manage_replenishment_button" : "product_set_up_replenishment_button"))
                    .ToProperty(this, vm => vm.DashReplenishmentCommandLabel);
            }
            else
            {
                // Follows the property chain, so the label updates both when ReplenishableThing is
                // replaced and when its registration flag changes.
                _dashReplenishmentCommandLabel = this.WhenAnyValue(vm => vm.ReplenishableThing.IsRegisteredForDashReplenishment)
                .Select(e => stringProvider.GetString(e ? "product_manage_replenishment_button" : "product_set_up_replenishment_button"))
                .ToProperty(this, vm => vm.DashReplenishmentCommandLabel);
            }

            // Backing fields are set directly so bindings show the unknown placeholder before the
            // first device emission.
            _durableModelNumber = dataUnknownLabel;
            _durableSerialNumber = dataUnknownLabel;

            // Inverts network connectivity into a disabled flag and recolours background, label
            // and arrow as a side effect. The colours change only while this observable is
            // subscribed.
            DisableOfflineItemsObservable =
                store.Observe(Projections.IsNetworkConnected).Select(connected => !connected).Do(isDisabled =>
                {
                    EnabledDisabledBackgroundColor = isDisabled
                        ? DisabledBackgroundColor
                        : EnabledBackgroundColor;
                    EnabledDisabledLabelColor = isDisabled ? DisabledLabelColor : EnabledLabelColor;
                    EnabledDisabledArrowColor = isDisabled
                        ? DisabledArrowColor
                        : EnabledArrowColor;
                });

            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new CloseModalSelected());
            });

            EditDurableNameCommand = ReactiveCommand.Create(() =>
            {
                IsEditingDurableName = true;
            });

            CancelDurableNameCommand = ReactiveCommand.Create(() =>
            {
                IsEditingDurableName = false;
            });

            // Executes only when HasReplenishableThing is true. The Alexa path sends
            // DurableBaseModelNumber, which may be the unknown placeholder, and the other path
            // sends an empty string.
            DashReplenishmentSelectedCommand = ReactiveCommand.Create(() =>
            {
                if(isDrsThroughAlexa)
                {
                    if(AlexaEnabled)
                    {
                        store.Dispatch(new ManageDashReplenishmentSelected(ThingName, DurableBaseModelNumber));
                    }
                    else
                    {
                        store.Dispatch(new SetUpDashReplenishmentSelected(ThingName, DurableBaseModelNumber));
                    }
                }
                else
                {
                    if(ReplenishableThing.IsRegisteredForDashReplenishment)
                    {
                        store.Dispatch(new ManageDashReplenishmentSelected(ThingName, ""));
                    }
                    else
                    {
                        store.Dispatch(new SetUpDashReplenishmentSelected(ThingName, ""));
                    }
                }
            }, this.WhenAnyValue(vm => vm.HasReplenishableThing));

            // Dispatches the registration-info lookup before navigating to warranty. Without a
            // device it falls back to IconPet and a fixed model number.
            WarrantySelectedCommand = ReactiveCommand.Create(() =>
            {
                var modelType = CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.IconPet;
                var modelNumber = CurrentConnectedDevice?.ModelNumber ?? "2291";

                store.Dispatch(new RetrieveProductRegistrationInfo(modelType, modelNumber, SerialNumber));
                store.Dispatch(new WarrantySelected(ThingName));
            });

            FirmwareSelectedCommand = ReactiveCommand.Create(() => store.Dispatch(new FirmwareSelected(ThingName)));

            RemoveRobotSelectedCommand = ReactiveCommand.Create(() => store.Dispatch(new RemoveRobotSelected(ThingName)));

            FactoryResetSelectedCommand = ReactiveCommand.Create(() => store.Dispatch(new FactoryResetSelected(ThingName)));

            // Uses the same IconPet fallback as warranty but with a different fixed model number
            // when no device is present.
            HelpAndSupportSelectedCommand = ReactiveCommand.Create(() => store.Dispatch(new HelpAndSupportSelected(CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.IconPet, CurrentConnectedDevice?.ModelNumber ?? "1")));

            // Closes the editor first, trims the text, and saves only if something remains.
            // Example: "  Rex " becomes "Rex" and is sent; "   " becomes empty and nothing is
            // sent. DurableName itself changes only when the device stream later reports the new
            // name. A failed update shows a model-specific modal.
            SaveDurableNameCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                IsEditingDurableName = false;

                EditedDurableName = EditedDurableName.Trim();

                if (EditedDurableName.Length > 0)
                {
                    var success = await _thingsService.UpdateFriendlyName(ThingName, EditedDurableName);

                    if (!success)
                    {
                        var titleToken = _stringNameForModelType.GetTokenForModelType(StringNameForModelType.StringName.FailedToChangeDurableNameTitle,
                            _currentModelType);

                        const string bodyToken = "failed_to_change_durable_name_description";
                        var dialogOptions = new ModalOptions
                        {
                            ModalKey = _currentModelType.GetDescription() + ".FailedToChangeDurableNameModal",
                            TitleToken = titleToken,
                            BodyToken = bodyToken,
                            OptionsTokens = new[] { "ok_button" },
                            ModalIcon = "icon_warning"
                        };

                        await _modalPresenter.PresentMultiOptionModal(dialogOptions);
                    }
                }
            });

            // Acts only when the selected index is inside the list. With a null list the lifted
            // comparison is false, and the else branch logs. Example: five zones with index 5
            // logs; index 2 is sent only if it differs from the device's current zone index.
            SaveTimezoneCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                if (AvailableTimezones?.Length > SelectedTimezone && SelectedTimezone >= 0)
                {
                    if (SelectedTimezone != AvailableTimezones.IndexOf(CurrentConnectedDevice.TimezoneName))
                    {
                        var success = await _thingsService.UpdateTimeZone(ThingName, AvailableTimezones[SelectedTimezone]);

                        if (!success)
                        {
                            var bodyToken = _stringNameForModelType.GetTokenForModelType(StringNameForModelType.StringName.ErrorUpdatingRobotDescription,
                                _currentModelType);

                            var dialogOptions = new ModalOptions
                            {
                                ModalKey = _currentModelType.GetDescription() + ".ErrorUpdatingRobotDescriptionModal",
                                TitleToken = "error_dialog_title",
                                BodyToken = bodyToken,
                                OptionsTokens = new[] { "ok_button" },
                                ModalIcon = "icon_warning"
                            };

                            await _modalPresenter.PresentMultiOptionModal(dialogOptions);
                        }
                    }
                }
                else
                {
                    // The collection name is logged as a fixed string, not its contents.
                    StructuredLogger.Debug(string.Format("Error selecting {0} from {1}", SelectedTimezone, "AvailableTimezones"));
                }
            });

            // Sends the chosen UI language only when it differs from the device's current code,
            // then shows a confirmation modal after UpdateDevice completes. Any exception is
            // logged and shown as a store error alert rather than a modal.
            SaveDurableLanguageCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                if (SelectedDurableLanguageIndex == -1 || SelectedDurableLanguageIndex >= DurableLanguageOptions.Length)
                {
                    // This can happen in the time between when the connected device changes thus triggering the 
                    // set of the SelectedDurableLanguageIndex to the control binding and the time that the capabilities update
                    // and thus change the list of languages
                    return;
                }

                try
                {
                    var selectedLanguageCode = DurableLanguageOptions[SelectedDurableLanguageIndex].LanguageCode;
                    if (CurrentConnectedDevice.DurableUILanguage != selectedLanguageCode)
                    {
                        // The language code is wrapped in ForceUpdate, then
                        // DurableUILanguageUpdate, then PartialNotNull, which is the shape
                        // UpdateDevice takes here.
                        var languageUpdate = new DurableUILanguageUpdate<ForceUpdate<string>>(new ForceUpdate<string>(selectedLanguageCode));
                        await _deviceUpdater.UpdateDevice(ThingName, new PartialNotNull<DurableUILanguageUpdate<ForceUpdate<string>>>(languageUpdate));

                        var dialogOptions = new ModalOptions
                            {
                                ModalKey = "ChangedDurableLanguageConfirmationModal",
                                TitleToken = "changed_durable_language_confirmation_title",
                                BodyToken = "changed_durable_language_confirmation_body",
                                OptionsTokens = new[] { "ok_button" },
                                ShowXToClose = false
                            };
                        await _modalPresenter.PresentMultiOptionModal(dialogOptions);
                    }
                }
                catch (Exception ex)
                {
                    Warn(string.Format("Failed to update durable language: {0}", ex));
                    var title = _stringProvider.GetString("error_dialog_title");
                    // Falls back to IconPet so the product-specific error text can still be chosen
                    // without a device.
                    var modelType = CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.IconPet;
                    var body = _stringNameForModelType.GetProductSpecificTextForModelType(
                        StringNameForModelType.StringName.ErrorUpdatingRobotDescription, modelType);
                    _store.Dispatch(new Redux.Actions.ErrorAlerts.ShowErrorAlert(title, body, "icon_warning_critical"));
                }
            });

            WifiSettingsSelectedCommand = ReactiveCommand.Create(() => store.Dispatch(new WiFiSettingsSelected(ThingName)));

            ReplenishmentManagementSelectedCommand = ReactiveCommand.Create(() => store.Dispatch(new ReplenishmentManagementSelected()));

            // Taps are ignored while a language update is in progress, so the language page can't
            // be opened mid-update.
            RobotLanguageSelectedCommand = ReactiveCommand.Create(() => {
                if (!LanguageUpdateInProgress) {
                    store.Dispatch(new RobotLanguageSelected(ThingName));
                }
            });

            // Any over the latest pair acts as a logical OR. It emits only after both sources have
            // produced a value; IsExecuting starts with false.
            LoadingSpinnerVisibleObservable =
                Observable.CombineLatest(store.Observe(Projections.LoadingSpinnerVisible),
                        SaveDurableLanguageCommand.IsExecuting)
                    .Select(activities => activities.Any(activity=> activity));
        }

        /// <summary>
        /// Asks the repository to load the skill status from the API, then reads the repository's
        /// AlexaEnabled flag. On failure it only logs, and the flag keeps whatever the repository
        /// already held.
        /// </summary>
        public async Task<bool> GetAlexaEnabled()
        {
            try
            {
                await _replenishableThingRepository.LoadingAlexaSkillStatus(_obroriaApi.GetAlexaSkillStatus());
            }
            catch(Exception e)
            {
                StructuredLogging.StructuredLogger.Warn("Error: Unable to get alexa linked status");
                StructuredLogging.StructuredLogger.Error(e.Message);
                StructuredLogging.StructuredLogger.Error(e.StackTrace);
            }

            this.AlexaEnabled = _replenishableThingRepository.AlexaEnabled;
            return _replenishableThingRepository.AlexaEnabled;
        }
        
        /// <summary>
        /// Sets ThingName, builds the device and timezone observables without subscribing to them,
        /// then awaits the replenishable thing. The method is async void, so callers can't await
        /// that last load.
        /// </summary>
        public async void Initialize(string thingName)
        {
            ThingName = thingName;

            // Null emissions are skipped. The code before the first await, including setting
            // CurrentConnectedDevice, runs before the value moves downstream, which the timezone
            // projection relies on.
            ConnectedDeviceObservable = _thingsService.ThingObservable(thingName).Do(async (device) =>
            {
                if (device != null)
                {
                    // On the first emission there is no previous device, so the previous status
                    // equals the new one and only _hasInitializedVolume forces the volume setup.
                    var wasConnected = device.IsConnected;
                    // Example: previous connected and new disconnected means the states differ, so
                    // the slider resets to 0, is disabled and fades.
                    var prevConnectedStatus = CurrentConnectedDevice?.IsConnected.Copy() ?? wasConnected;

                    CurrentConnectedDevice = device;

                    DurableName = String.IsNullOrWhiteSpace(CurrentConnectedDevice.Name) ? aRobotWithNoName : CurrentConnectedDevice.Name;
                    StatusIsVisible = !CurrentConnectedDevice.IsConnected;

                    DurableModelNumber = string.IsNullOrEmpty(CurrentConnectedDevice.ModelNumber)
                                         ? dataUnknownLabel
                                         : CurrentConnectedDevice.ModelNumber;
                    DurableBaseModelNumber = string.IsNullOrEmpty(CurrentConnectedDevice.BaseModelNumber)
                                         ? dataUnknownLabel
                                         : CurrentConnectedDevice.BaseModelNumber;
                    DurableSerialNumber = string.IsNullOrEmpty(CurrentConnectedDevice.SerialNumber)
                                          ? dataUnknownLabel
                                          : CurrentConnectedDevice.SerialNumber;
                    // ThingName is replaced by the device's own value, which can differ from the
                    // name passed to Initialize.
                    ThingName = CurrentConnectedDevice.ThingName;
                    SerialNumber = CurrentConnectedDevice.SerialNumber;

                    if (!_hasInitializedVolume || wasConnected != prevConnectedStatus)
                    {
                        _hasInitializedVolume = true;
                        // A disconnected device shows 0 whatever its stored level. A connected
                        // device with no level also shows 0.
                        var volume = wasConnected ? (int)(CurrentConnectedDevice.VoiceVolumeLevel ?? 0) : 0;
                        RobotVolumeSliderValue = volume;
                        UpdateVolumeImage(volume);
                        IsSliderEnabled = device.IsConnected;
                        EnabledDisabledSliderColor = wasConnected ? ObroriaColor.Cyan : ObroriaColor.Cyan40Alpha;
                        // Voice settings are shown only when the device reports a volume level at
                        // all.
                        AreRobotVoiceSettingsVisible =
                            CurrentConnectedDevice.VoiceVolumeLevel.HasValue;
                    }


                    // Device type and colour fall back to IconPet and Unspecified. These pick the
                    // remove label and the large product image.
                    _currentModelType = device.ProductType?.ModelType ?? ModelType.IconPet;
                    var modelColor = device.ProductType?.ModelColor ?? ModelColor.Unspecified;

                    RemoveDurableLabel = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RemoveRobotLabel, _currentModelType);
                    DurableImage = ImageSource.FromFile(_imageFileForModelNumber
                                                        .GetProductSpecificImageFileName(
                                                            ImageFileForModelNumber.ImageName.LargeDurableImage,
                                                            _currentModelType, modelColor));

                    FirmwareIsVisible = CurrentConnectedDevice.IsFirmwareUpdateAvailable();

                    // If the product lookup throws InvalidModelNumberException, modelNumber stays
                    // empty and the feature flags below are queried with an empty string.
                    var modelNumber = string.Empty;
                    try
                    {
                        // Production model numbers in the CONNECT platform look like 2594MF, not 2594
                        modelNumber = _productService.GetProductType(DurableModelNumber).BaseModelNumber;
                    }
                    catch (InvalidModelNumberException)
                    {
                        StructuredLogger.Error("Unknown model number returned from the service: " +
                                               DurableModelNumber);
                    }


                    if (String.IsNullOrEmpty(_userRegion))
                    {
                        _userRegion = await _userService.GetUserRegion();
                    }
                    // Both feature flags are evaluated per base model number, and replenishment
                    // also per user region.
                    IsDrsEnabled = _featureStatusService.GetStatus("DashReplenishment", modelNumber);
                    IsReplenishmentManagementEnabled =
                        _featureStatusService.GetStatus("ReplenishmentEnabled", modelNumber, _userRegion);

                    // The language display name is posted to the main thread, reading the field at
                    // the time the callback runs.
                    _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                    {
                        CurrLanguage = getLanguageDisplayName(_currentConnectedDevice.DurableUILanguage);
                    });

                    // Refreshes OTA state on every emission, then resets the counter so the
                    // polling timer grants three more unconditional polls.
                    await UpdateLanguageOtaProgress();
                    _languageUpdatePollCount = 0;
                }
            });

            // Emits only after all three sources have produced a value. The timezone list and the
            // phone's zone come from the store, and the device from the stream above.
            TimezoneListObservable = ConnectedDeviceObservable.CombineLatest(
                            _store.Observe(Projections.TimezoneList),
                            _store.Observe(Projections.TimezoneOnPhone),
                            (device, timezoneList, timezoneOnPhone) =>
                            {
                                if (device != null
                                    && timezoneList != null
                                    && timezoneList.Any())
                                {
                                    // With no device or an empty list, the previous
                                    // AvailableTimezones and selection are kept.
                                    AvailableTimezones = timezoneList;

                                    if (!String.IsNullOrEmpty(CurrentConnectedDevice.TimezoneName))
                                    {
                                        // Example: a device zone missing from the list gives -1,
                                        // meaning nothing is selected.
                                        _selectedTimezone = timezoneList.IndexOf(CurrentConnectedDevice.TimezoneName);
                                    }
                                    else
                                    {
                                        // With no zone on the device, the phone's zone is
                                        // preselected if present. Example: the phone's zone at
                                        // position 12 selects 12; a blank phone zone gives -1.
                                        _selectedTimezone = !String.IsNullOrWhiteSpace(timezoneOnPhone)
                                            ? timezoneList.IndexOf(timezoneOnPhone)
                                            : -1;
                                    }
                                }

                                // The backing field was written directly above, so the change is
                                // raised by hand. It is raised on every emission, even when
                                // nothing changed.
                                this.RaisePropertyChanged(nameof(SelectedTimezone));

                                // The picker is enabled when any non-empty list has been set,
                                // including one kept from an earlier emission.
                                TimezonePickerEnabled = AvailableTimezones != null && AvailableTimezones.Any();

                                return timezoneList;
                            });
            // The loaded value drives HasReplenishableThing and so enables the replenishment
            // command.
            ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(thingName);
        }

        public bool HasReplenishableThing => _hasReplenishableThing.Value;

        private ObservableAsPropertyHelper<bool> _hasReplenishableThing;

        /// <summary>
        /// The scheduler argument matters only on the first call, which builds the timer. Every
        /// subscriber gets its own two-second timer but they share one poll counter. Example: ticks
        /// with count 0, 1 and 2 poll; from 3 on they poll only while a language update is in
        /// progress.
        /// </summary>
        public IObservable<long> GetFirmwareUpdateProgressObservable(IScheduler scheduler = null)
        {
            if (FirmwareUpdateProgressRefresher == null)
            {
                FirmwareUpdateProgressRefresher = Observable.Interval(TimeSpan.FromSeconds(2), scheduler ?? RxApp.TaskpoolScheduler)
                    .Do(async (value) =>
                    {
                        if (LanguageUpdateInProgress || _languageUpdatePollCount < 3)
                        {
                            await UpdateLanguageOtaProgress();
                        }

                        _languageUpdatePollCount++;
                    });
            }

            return FirmwareUpdateProgressRefresher;
        }

        /// <summary>
        /// An empty locale maps to the not_available string. Otherwise the locale becomes a token,
        /// so "fr" looks up "language_fr".
        /// </summary>
        private string getLanguageDisplayName(string locale)
        {
            if (String.IsNullOrEmpty(locale))
            {
                return _stringProvider.GetString("not_available");
            }
            return _stringProvider.GetString("language_" + locale);
        }

        /// <summary>
        /// Does nothing until a thing name is known. It fetches the cloud OTA progress and applies
        /// all UI changes on the main thread. Only SystemException is caught and logged, and other
        /// exceptions reach the caller.
        /// </summary>
        private async Task UpdateLanguageOtaProgress() {

            if (!String.IsNullOrEmpty(_thingName))
            {
                try
                {
                    var otaProgress = await _cloudFirmwareUpdater.GetCloudOtaProgress(_thingName);
                    _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                    {

                        if (otaProgress != null)
                        {
                            // InProgress and Finalizing both count as updating. A null progress
                            // result counts as not updating.
                            LanguageUpdateInProgress = otaProgress.Phase == OtaPhaseType.InProgress ||
                                           otaProgress.Phase == OtaPhaseType.Finalizing;
                        }
                        else
                        {
                            LanguageUpdateInProgress = false;
                        }

                        if (LanguageUpdateInProgress)
                        {
                            LanguageUpdateButtonEnabled = false;
                            LanguageUpdateLabel = _stringProvider.GetString("update_in_progress");
                            // The percentage is appended only above zero. Example: 40 gives the
                            // in-progress text followed by ": 40%".
                            if (otaProgress.PercentComplete > 0) {
                                LanguageUpdateLabel = _stringProvider.GetString("update_in_progress")
                                                      + ": " + otaProgress.PercentComplete.ToString() + "%";
                            }
                            // Shows the target locale during an update. If its display name comes
                            // back empty, it falls back to the device's current language.
                            CurrLanguage = getLanguageDisplayName(_cloudFirmwareUpdater.GetTargetLocale());
                            if (_currLanguage.Equals(string.Empty))
                            {
                                CurrLanguage = getLanguageDisplayName(_currentConnectedDevice?.DurableUILanguage);
                            }
                            // A new animation source is created on every in-progress poll.
                            InProgressImageSource = new EmbeddedResourceImageSource("Obroria.Resources.Animations.update_in_progress.gif", Assembly.Load(new AssemblyName("Obroria")));
                        }
                        else
                        {
                            // Once no update is running, the button is re-enabled and the device's
                            // current language is shown.
                            LanguageUpdateButtonEnabled = true;
                            CurrLanguage = getLanguageDisplayName(_currentConnectedDevice?.DurableUILanguage);
                        }
                    });
                }
                catch (SystemException err)
                {
                    StructuredLogger.Error("Error updating language update view: " + err.ToString());
                }

            }
        }
        
        /// <summary>
        /// Rounds the slider to the nearest multiple of 10 and writes it back before sending.
        /// Math.Round rounds halves to even, so 47 becomes 50, 45 becomes 40 and 55 becomes 60. The
        /// rounding stays even if the update fails, which is only logged.
        /// </summary>
        public async Task UpdateRobotVolumeSettings()
        {
            try
            {
                RobotVolumeSliderValue = ((int)Math.Round(RobotVolumeSliderValue/10.0)) * 10;
                var settingsDto = new SettingsDto(_thingName, _currentModelType, volumeLevelUpdate: RobotVolumeSliderValue);
                await _deviceUpdater.UpdateSettings(settingsDto);
            }
            catch (Exception ex)
            {
                StructuredLogging.StructuredLogger.Error(string.Format(" There was an issue updating the robot's voice volume: {0}", ex));
            }
        }

        /// <summary>
        /// Picks the icon by level: 0 is mute, 1–33 low, 34–66 mid, and anything else, including
        /// values above 66 and negatives, high.
        /// </summary>
        public void UpdateVolumeImage(int volume)
        {
            var name = "icon_volume_high";
            if (volume == 0)
                name = "icon_volume_mute";
            else if (volume > 0 && volume <= 33)
                name = "icon_volume_low";
            else if (volume > 33 && volume <= 66)
                name = "icon_volume_mid";
            VolumeStatusImage = ImageSource.FromFile(name);
        }
    }
}
