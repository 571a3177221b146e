/*
 * Drives a maintenance screen for one consumable type of a connected device, showing its
 * remaining-life percentage, status text and color, reorder status, purchasable consumables,
 * how-to videos and user guides. A caller first runs Initialize with a thing name and type. That
 * sets the maintenance type and consumable key and builds CurrentDeviceObservable, whose emitted
 * devices go to LoadDevice once something subscribes. LoadDevice sets CurrentDevice, which feeds
 * ConsumablesUsageListObservable, then fetches replenishment and product details. The usage
 * pipeline follows that device's usage stream and updates the percentage properties on the main
 * thread. User actions are commands that dispatch actions to the app store; failures while loading
 * or handling usage are logged and swallowed, while Initialize shows a modal and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Threading.Tasks;
using Obroria.Internationalization;
using ReactiveUI;
using Obroria.VeldeNex;
using Obroria.Persistence;
using Obroria.RobotCore.Devices;
using Obroria.Models;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Text;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Extensions;
using Obroria.Controls;
using Obroria.Ui.Support;
using Obroria.Utils;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.ProductControl.Crosswave;
using Obroria.RobotCore;
using ImageSource = Xamarin.Forms.ImageSource;
using Obroria.Redux;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Products;
using Obroria.Status;
using Obroria.Ui.Models;

namespace Obroria.ViewModels
{
    /// <summary>
    /// Every bindable property goes through RaiseAndSetIfChanged, so a setter notifies the view
    /// only when the new value differs from the stored one.
    /// </summary>
    public class CrosswaveMaintenanceViewModel : ReactiveObject
    {
        /// <summary>
        /// Shown as the percentage text until the first usage update replaces it.
        /// </summary>
        private static readonly string _percentageTextPlaceholder = "--";

        private string _videoPlayerHtml;
        private string _videoPlayerScript;
        private bool _shouldAnimate;
        private string _percentageText = _percentageTextPlaceholder;
        private Xamarin.Forms.ImageSource _typeImage;
        private Xamarin.Forms.ImageSource _typeIcon;
        private float _percentage;
        private string _typeLabelText;
        private string _typeDescText;
        private string _consumableListHeaderText;
        private bool _isConsumableListHeaderTextVisible = false;
        private bool _resetButtonVisible;
        private bool _containerHowToIsVisible = false;
        private bool _containerUserGuideIsVisible = false;
        private Xamarin.Forms.Color _percentageColor = Xamarin.Forms.Color.White;
        private List<ProductDetailsVideo> _supportVideos;
        private List<SupportProductSelectedUserGuideViewModel> _userGuides;
        public bool ShouldAnimate
        {
            get { return _shouldAnimate; }
            set { this.RaiseAndSetIfChanged(ref _shouldAnimate, value); }
        }

        public ImageSource TypeImage { get { return _typeImage; } set { this.RaiseAndSetIfChanged(ref _typeImage, value); } }
        public ImageSource TypeIcon { get { return _typeIcon; } set { this.RaiseAndSetIfChanged(ref _typeIcon, value); } }
        /// <summary>
        /// ShouldAnimate is set to true on every assignment, even when RaiseAndSetIfChanged finds
        /// no change; LoadDevice clears it again at its end.
        /// </summary>
        public float Percentage { get { return _percentage; } set { this.RaiseAndSetIfChanged(ref _percentage, value); ShouldAnimate = true; } }
        public string PercentageText { get { return _percentageText; } set { this.RaiseAndSetIfChanged(ref _percentageText, value); } }
        public string TypeLabelText { get { return _typeLabelText; } set { this.RaiseAndSetIfChanged(ref _typeLabelText, value); } }
        public string TypeDescText { get { return _typeDescText; } set { this.RaiseAndSetIfChanged(ref _typeDescText, value); } }
        public string ConsumableListHeaderText { get { return _consumableListHeaderText; } set { this.RaiseAndSetIfChanged(ref _consumableListHeaderText, value); } }
        public bool IsConsumableListHeaderTextVisible { get { return _isConsumableListHeaderTextVisible; } set { this.RaiseAndSetIfChanged(ref _isConsumableListHeaderTextVisible, value); } }
        public bool ResetButtonVisible { get { return _resetButtonVisible; } set { this.RaiseAndSetIfChanged(ref _resetButtonVisible, value); } }
        public bool ContainerHowToIsVisible { get { return _containerHowToIsVisible; } set { this.RaiseAndSetIfChanged(ref _containerHowToIsVisible, value); } }
        public bool ContainerUserGuideIsVisible { get { return _containerUserGuideIsVisible; } set { this.RaiseAndSetIfChanged(ref _containerUserGuideIsVisible, value); } }
        public Xamarin.Forms.Color PercentageColor { get { return _percentageColor; } set { this.RaiseAndSetIfChanged(ref _percentageColor, value); } }
        public List<ProductDetailsVideo> SupportVideos { get { return _supportVideos; } set { this.RaiseAndSetIfChanged(ref _supportVideos, value); } }
        public List<SupportProductSelectedUserGuideViewModel> UserGuides { get { return _userGuides; } set { this.RaiseAndSetIfChanged(ref _userGuides, value); } }

        /// <summary>
        /// Commands are public fields assigned once in the constructor.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ResetCommand;
        public ReactiveCommand<Unit, Unit> InfoCommand;
        public ReactiveCommand<Unit, Unit> SetupDashReplenishmentItemsCommand;
        public ReactiveCommand<Unit, Unit> ManageDashReplenishmentItemsCommand;

        public ReactiveCommand<VideoCardContent, Unit> OpenVideoPlayerCommand;
        public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand;

        /// <summary>
        /// Stays null until Initialize builds it; LoadDevice runs only for devices this observable
        /// emits while something is subscribed to it.
        /// </summary>
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }

        ConnectedDevice _currentDevice;
        public ConnectedDevice CurrentDevice
        {
            get
            {
                return _currentDevice;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _currentDevice, value);
            }
        }

        public IObservable<Unit> ProductDetailsObservable { get; set; }
        readonly IUserService _userService;
        Obroria.VeldeNex.IAppStore _store;
        IStringProvider _stringProvider;
        readonly IProductService _productDetailsRepository;
        readonly IThingsService _thingsService;
        IReplenishableThingRepository _replenishableThingRepository;
        ICultureService _cultureService;
        readonly IAnalyticsService _analyticsService;
        IFeatureStatusService _featureService;
        IXamarinFormsDevice _xamarinFormsDevice;

        /// <summary>
        /// Projects the store's loading-spinner visibility; assigned once in the constructor.
        /// </summary>
        public IObservable<bool> LoadingSpinnerObservable { get; }

        private string _replenishmentOrderStatusText;
        private string _drsOrderEstimatedDeliveryDate;
        private bool _isRegisteredForDashReplenishment;
        private bool _isExpectedDeliveryDateVisible;
        /// <summary>
        /// FILTER applies until Initialize replaces it; the info and reset commands, the usage
        /// pipeline and the status-label key each read the value current when they run.
        /// </summary>
        private CrosswaveMaintenanceType MaintenanceType = CrosswaveMaintenanceType.FILTER;

        public string ReplenishmentOrderStatusText {
            get
            {
                return _replenishmentOrderStatusText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _replenishmentOrderStatusText, value);
            }
        }

        public string DRSOrderEstimatedDeliveryDate
        {
            get
            {
                return _drsOrderEstimatedDeliveryDate;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _drsOrderEstimatedDeliveryDate, value);
            }
        }

        public bool IsRegisteredForDashReplenishment
        {
            get
            {
                return _isRegisteredForDashReplenishment;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _isRegisteredForDashReplenishment, value);
            }
        }

        public bool IsExpectedDeliveryDateVisible
        {
            get
            {
                return _isExpectedDeliveryDateVisible;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _isExpectedDeliveryDateVisible, value);
            }
        }

        public IObservable<Unit> ConsumablesUsageListObservable { get ; }

        List<ConsumableProductEcommerce> _consumableProductEcommerce;
        /// <summary>
        /// Consumable key used in two lookups in LoadDevice: as-is into the replenishable thing's
        /// ordered items, and lowercased into the product's consumables. Initialize overwrites this
        /// default with the usage definition's TypeName.
        /// </summary>
        string ClickedOnConsumable = "BrushRoll";

        public List<ConsumableProductEcommerce> ConsumableProductEcommerceList
        {
            get
            {
                return _consumableProductEcommerce;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _consumableProductEcommerce, value);
            }
        }

        public IObservable<bool> IsProductContentFinishedLoadingObservable { get; }
        /// <summary>
        /// Stores the services and wires the commands and the usage pipeline; device data is not
        /// loaded here but waits for Initialize and a subscription to CurrentDeviceObservable.
        /// </summary>
        public CrosswaveMaintenanceViewModel(
            IAppStore store,
            IStringProvider stringProvider,
            IEmbeddedResourceService embeddedResourceService,
            IProductService productDetailsRepository,
            IThingsService thingsService,
            IReplenishableThingRepository replenishableThingRepository,
            ICultureService cultureService,
            IUserService userService,
            IAnalyticsService analyticsService,
            IFeatureStatusService featureService,
            IXamarinFormsDevice xamarinFormsDevice)
        {
            _userService = userService;
            _store = store;
            _stringProvider = stringProvider;
            _productDetailsRepository = productDetailsRepository;
            _thingsService = thingsService;
            _replenishableThingRepository = replenishableThingRepository;
            _cultureService = cultureService;
            _analyticsService = analyticsService;
            _featureService = featureService;
            _xamarinFormsDevice = xamarinFormsDevice;

            // On iOS the video player page and script are read from embedded resources on a
            // background task, so the constructor does not wait for them; OpenVideoPlayerCommand
            // later hands them to the video card.
            if(Xamarin.Forms.Device.RuntimePlatform == "iOS"){
                Task.Factory.StartNew(() => {
                    _videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                    _videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
                });

            }
            // Falls back to ModelType.Spot when no device or product type is known yet, so the
            // action always carries a model type.
            InfoCommand = ReactiveCommand.Create(() => _store.Dispatch(new ShowMaintenanceTypeInformation(MaintenanceType, CurrentDevice?.ProductType?.ModelType ?? ModelType.Spot)));
            // CurrentDevice is passed as it stands and may be null before LoadDevice has run.
            ResetCommand = ReactiveCommand.Create(() => _store.Dispatch(new ShowResetModal(MaintenanceType, CurrentDevice)));
            OpenVideoPlayerCommand = ReactiveCommand.Create<VideoCardContent>((content) =>
            {
                // Only absolute URIs pass; a relative, empty or null link shows a localized
                // broken-link alert and nothing is played.
                if (!Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out var _))
                {
                    var title = stringProvider.GetString("video_link_broken_error_title");
                    var body = stringProvider.GetString("video_link_broken_error_message");
                    store.Dispatch(new ShowErrorAlert(title, body));
                }
                else if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    // On iOS the card receives the preloaded HTML and script and loads the video
                    // itself.
                    content.WebViewHtml = _videoPlayerHtml;
                    content.WebViewJavascript = _videoPlayerScript;
                    content.LoadVideo();
                }
                else
                {
                    // Other platforms hand the URL to the store as an OpenVideo action.
                    store.Dispatch(new OpenVideo(content.VideoUrl));
                }
            });
            // The same command instance is given to every user-guide row built in LoadDevice, so
            // tapping any row dispatches that row's guide URL.
            SelectUserGuideCommand = ReactiveCommand.Create<SupportProductSelectedUserGuideViewModel>((selected) =>
            {
                _store.Dispatch(new UserGuideSelected(selected.UserGuideUrl));
            });

            LoadingSpinnerObservable = store.Observe(Obroria.Redux.Projections.LoadingSpinnerVisible);

            // Both replenishment commands read the device's thing name and base model number when
            // they execute, not when they are created.
            SetupDashReplenishmentItemsCommand = ReactiveCommand.Create(() => _store.Dispatch(new SetUpDashReplenishmentSelected(CurrentDevice.ThingName, CurrentDevice.BaseModelNumber)));
            ManageDashReplenishmentItemsCommand = ReactiveCommand.Create(() => _store.Dispatch(new ManageDashReplenishmentSelected(CurrentDevice.ThingName, CurrentDevice.BaseModelNumber)));

            // Each time CurrentDevice changes, Switch drops the previous device's usage stream and
            // follows the new one, so late updates from an old device cannot overwrite the screen.
            // Results move to the main thread before the UI-bound properties are set. Nothing in
            // this chain runs until a caller subscribes.
            ConsumablesUsageListObservable = this.WhenAnyValue(vm => vm.CurrentDevice)
            .Compact()
            .Select(currentDevice => _thingsService.ConsumableUsageObservable(currentDevice.ThingName))
            .Switch()
            .Compact()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Do(thingUsage =>
            {
                try
                {
                    // The definition is looked up on each emission from the current
                    // MaintenanceType, so a later Initialize with another type changes which usage
                    // entry is read.
                    var usage = ConsumableUsageDefinition.UsageDefinitionFor(MaintenanceType);
                    var deviceUsage = thingUsage?.UsageConsumableList?.GetDeviceUsage(usage);

                    // The null-conditional chain yields a null deviceUsage when the thing has no
                    // usage list; the definition then decides the percentage, text and color from
                    // what it receives.
                    usage.GetPercentageAndTextAndColor(deviceUsage, _stringProvider, _userService.UnitsOfMeasure, out var percentage, out var percentageText, out var color);
                    // The percentage is divided by 100 into a fraction, so 75 becomes 0.75; this
                    // assignment also sets ShouldAnimate.
                    this.Percentage = Convert.ToSingle(percentage / 100);
                    this.PercentageText = percentageText;
                    this.PercentageColor = color;
                    // The status label is built from the unscaled percentage, not from the
                    // fraction.
                    this.TypeDescText = GetPercentageStatusLabelText(usage, percentage);
                } catch (Exception error) {
                    // Catching inside Do keeps one failing usage record from ending the
                    // subscription, and the previously shown values stay on screen.
                    StructuredLogging.StructuredLogger.Error($" Error in {nameof(CrosswaveMaintenanceViewModel)}: {error}");
                }
            })
            .ToUnit();
        }

        //Load product details according to current device.
        private async void LoadDevice(ConnectedDevice currentDevice)
        {
            // LoadDevice is async void and is called from the Do in Initialize, so nothing awaits
            // it; the outer catch logs any exception and the load stops there.
            try
            {
                // Setting CurrentDevice first feeds the usage pipeline for this device, and both
                // containers are hidden so a previous device's videos and guides are not shown
                // while details load.
                CurrentDevice = currentDevice;
                ContainerUserGuideIsVisible = false;
                ContainerHowToIsVisible = false;

                StructuredLogging.StructuredLogger.Debug($"currentDevice.ThingName = {currentDevice.ThingName}");
                var replenishableThing = await _replenishableThingRepository.GetReplenishableThing(currentDevice.ThingName);
                StructuredLogging.StructuredLogger.Debug($"After repo call replenishableThing = {replenishableThing}");

                // With the DrsThroughAlexa feature on, registration comes from the repository's
                // AlexaEnabled flag instead of the thing itself, and the order-status block below
                // is skipped.
                var drsThroughAlexa = _featureService.GetStatus("DrsThroughAlexa");
                if (drsThroughAlexa) {
                    IsRegisteredForDashReplenishment = _replenishableThingRepository.AlexaEnabled;
                } else {
                    IsRegisteredForDashReplenishment = replenishableThing.IsRegisteredForDashReplenishment;
                }

                if (IsRegisteredForDashReplenishment && !drsThroughAlexa && replenishableThing.OrderedItems.Any())
                {
                    // The ordered items are looked up with the key as-is, not lowercased; a
                    // missing order or date gives an empty string.
                    var orderInfo = replenishableThing.OrderedItems.GetValueOrDefault(ClickedOnConsumable);
                    var date = orderInfo?.ExpectedDeliveryDate ?? "";

                    // An empty or unparsable date throws in Convert.ToDateTime, and the catch
                    // keeps the raw string instead of a culture-formatted day.
                    try
                    {
                        DateTime orderDate = Convert.ToDateTime(date);
                        _drsOrderEstimatedDeliveryDate = DateUtils.GetFormattedDay(_cultureService, orderDate);
                    } catch(Exception ex)
                    {
                        StructuredLogging.StructuredLogger.Debug($"Error formatting {date}- {ex}");
                        _drsOrderEstimatedDeliveryDate = date;
                    }

                    // Visibility follows the raw date, so an unparsable but non-empty date is
                    // still shown as written.
                    IsExpectedDeliveryDateVisible = !string.IsNullOrEmpty(date);

                    string _dateDispalyTemplate = _stringProvider.GetString("dash_replenishment_order_status_delivery_on_label");
                    // The template's [date] token is replaced with the formatted day; the backing
                    // field briefly holds the bare date until this setter stores the full label.
                    DRSOrderEstimatedDeliveryDate = _dateDispalyTemplate.Replace("[date]", _drsOrderEstimatedDeliveryDate ?? "");
                }

                // Product details are keyed by model number. If the result is null or empty, or
                // lacks this model, ConsumableProductEcommerceList keeps its earlier value and the
                // videos and guides stay hidden.
                var productDetailsDictionary = await _productDetailsRepository.GetProductDetails();

                StructuredLogging.StructuredLogger.Debug($"Is Finished List={productDetailsDictionary}");
                if (productDetailsDictionary != null && productDetailsDictionary.Any() && currentDevice != null && productDetailsDictionary.ContainsKey(currentDevice.ModelNumber))
                {
                    ProductDetails productDetails;
                    productDetailsDictionary.TryGetValue(currentDevice.ModelNumber, out productDetails);

                    if (productDetails != null)
                    {
                        // The list is rebuilt on each load, so entries from an earlier device do
                        // not accumulate.
                        _consumableProductEcommerce = new List<ConsumableProductEcommerce>();
                        var consumableList = new List<Consumable>();

                        // Product consumables are keyed in lowercase, so the default BrushRoll is
                        // looked up as brushroll.
                        consumableList = productDetails.Consumables?.GetValueOrDefault(ClickedOnConsumable.ToLower());

                        if (consumableList != null)
                        {
                            foreach (var consumable in consumableList)
                            {
                                // Consumables without e-commerce data are skipped.
                                if (consumable?.CosumableProductEcommerce != null)
                                {
                                    _consumableProductEcommerce.Add(consumable?.CosumableProductEcommerce);
                                }
                            }
                        }

                        // The field was filled directly without a notification, so ToList supplies
                        // a new list reference that RaiseAndSetIfChanged treats as a change, and
                        // the view is notified.
                        ConsumableProductEcommerceList = _consumableProductEcommerce?.ToList() ?? new List<ConsumableProductEcommerce>();
                        // The header shows only when at least one product was collected.
                        IsConsumableListHeaderTextVisible = ConsumableProductEcommerceList?.Count > 0;

                        if (productDetails.Videos != null && productDetails.Videos.Any())
                        {
                            SupportVideos = productDetails.Videos;
                            ContainerHowToIsVisible = true;
                        }

                        if (productDetails.UserGuides != null && productDetails.UserGuides.Any())
                        {
                            // Each guide becomes a row with the same PDF icon, its URL and title,
                            // and the shared SelectUserGuideCommand.
                            UserGuides = productDetails.UserGuides.Select(userGuide =>
                            {
                                var image = "icon_pdf";
                                return new SupportProductSelectedUserGuideViewModel
                                {
                                    ImageSource = ImageSource.FromFile(image),
                                    UserGuideUrl = userGuide.Url,
                                    Name = userGuide.Title,
                                    SelectUserGuideCommand = SelectUserGuideCommand
                                };
                            }).ToList();

                            // The guides container is shown only when at least one guide exists,
                            // matching how the videos container is handled above.
                            ContainerUserGuideIsVisible = true;
                        }
                    }
                }

                // Clears the animation flag that Percentage assignments set; a later usage update
                // sets it again.
                ShouldAnimate = false;
            }
            catch (Exception error)
            {
                // A failure in any repository call or mapping is logged, and the screen keeps
                // whatever was set before the failure.
                StructuredLogging.StructuredLogger.Error($"Error in {nameof(LoadDevice)} - {error}");
            }
        }

        /// <summary>
        /// Builds a string key from the maintenance type's description, the literal _status_ and
        /// the definition's modifier for this percentage, then resolves it through the string
        /// provider.
        /// </summary>
        private string GetPercentageStatusLabelText(ConsumableUsageDefinition usageDefinition, decimal percentage)
        {
            return _stringProvider.GetString(
                MaintenanceType.GetDescription() + "_status_" + usageDefinition.GetPercentageStatusModifier(percentage));
        }

        /// <summary>
        /// Must run before CurrentDeviceObservable is subscribed, since it creates that observable
        /// and sets the type and consumable key that LoadDevice and the usage pipeline read.
        /// Returns true on success; an ArgumentException shows an error modal and returns false.
        /// </summary>
        public async Task<bool> Initialize(string thingName, CrosswaveMaintenanceType type)
        {
            try
            {
                    // Do attaches LoadDevice as a side effect, so each emitted device is loaded
                    // only while the returned observable has a subscriber.
                    CurrentDeviceObservable = _thingsService.ThingObservable(thingName)
                                                            .Do(LoadDevice);

                    MaintenanceType = type;
                    ShouldAnimate = false;

                    // The static label, icon and image come from the usage definition for the
                    // requested type.
                    var usageDefinition = ConsumableUsageDefinition.UsageDefinitionFor(type);
                    var usageDefinitionTypeName = usageDefinition.TypeName;

                    TypeLabelText = _stringProvider.GetString(usageDefinition.Title);
                    TypeIcon = usageDefinition.Icon;
                    TypeImage = usageDefinition.Image;
                    // From here on, LoadDevice looks up orders and consumables under this
                    // definition's TypeName instead of the default key.
                    ClickedOnConsumable = usageDefinitionTypeName;
                    // The header text key has the form consumable_, then the TypeName, then
                    // _label.
                    ConsumableListHeaderText = _stringProvider.GetString("consumable_" + usageDefinitionTypeName + "_label");
                    return true;
            
            }
            catch (ArgumentException e)
            {
                // Only ArgumentException is handled here; any other exception propagates to the
                // awaiting caller.
                StructuredLogging.StructuredLogger.Error($"Error in {nameof(Initialize)} - {e}");
                // The user sees a critical warning modal with a single OK option and no close
                // button.
                var modalPresenter = new Ui.Modals.ModalPresenter(_stringProvider, _analyticsService);
                var modalOptions = new Ui.Modals.ModalOptions
                {
                    ModalKey = "ErrorRetrievingConsumableDataModal",
                    TitleToken = "error_dialog_title",
                    BodyToken = "error_retrieving_consumable_data",
                    OptionsTokens = new[] { "ok_button" },
                    ModalIcon = "icon_warning_critical",
                    ShowXToClose = false
                };
                var accessToken = await modalPresenter.PresentMultiOptionModal(modalOptions);
                // False is returned only after the awaited modal call completes, so the caller can
                // abandon the screen.
                return false;
            }
        }
    }
}
