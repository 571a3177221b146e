/*
 * Builds the maintenance screen state for one robot: its consumable usage rows, support videos,
 * user guides, and replenishment options. On activation the view model loads video player
 * resources and then the product details dictionary and replenishable thing, and assigns a set of
 * observables whose side effects run only once something subscribes to them. Device updates set
 * Sku and CurrentConnectedDevice. Those values, combined with the product details dictionary, fill
 * the video, guide, replenishment and consumable properties. Commands turn user taps into store
 * dispatches or into the NavigateToUrl event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.Persistence;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.Redux.Actions.ProductControl.Consumables;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.Redux.Actions.ProductControl.Robot;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Ui;
using Obroria.Ui.Models;
using Obroria.Ui.ProductControlV2;
using Obroria.Ui.Support;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;
using StructuredLogging;
using static StructuredLogging.StructuredLog;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Status;

namespace Obroria.ViewModels
{
    /// <summary>
    /// Holds the maintenance page state; all data and service access go through the injected
    /// services and the product controller's thing name.
    /// </summary>
    public class MappingMaintenanceViewModel : ViewModelBase
    {
        #region Private Properties

        private string _sku = string.Empty;
        private bool _isReplenishmentEnabled = false;
        private bool _isAutoReplenishmentEnrollmentVisible = false;
        /// <summary>
        /// Default of 0.4 shows the auto-replenishment management area dimmed;
        /// ConfigureReplenishment sets 1 for enrolled users and 0.4 otherwise.
        /// </summary>
        private double _autoReplenishmentManagementOpacity = 0.4;
        private bool _hasConsumables = true;
        private bool _viewAppearing = true;
        /// <summary>
        /// Fallback model type used for image names, consumable keys and reset modals whenever a
        /// device reports no ProductType.
        /// </summary>
        private const ModelType DEFAULT_MODEL_TYPE = ModelType.SpinWave2;
        /// <summary>
        /// Set from the device's ModelNumber; an empty value is filtered out before it is used to
        /// look up ProductDetails.
        /// </summary>
        public string Sku
        {
            get => _sku;
            set => this.RaiseAndSetIfChanged(ref _sku, value);
        }

        readonly IAppStore _store;
        readonly IThingsService _thingsService;
        readonly IReplenishableThingRepository _replenishableThingRepository;
        readonly IStringProvider _stringProvider;
        readonly IUserService _userService;
        readonly IProductService _productService;
        readonly IProductController _productController;
        readonly IPlatformService _platformService;
        readonly IEmbeddedResourceService _embeddedResourceService;
        readonly IFeatureStatusService _featureStatusService;
        readonly IAnalyticsService _analyticsService;

        private string _videoPlayerHtml;
        private string _videoPlayerScript;
        private string _userRegion;
        private string _autoReplenishLearnMoreUrl;
        private string _autoReplenishManagementUrl;
        /// <summary>
        /// Gates AutoReplenishmentManagePopOutCommand, so the management URL opens only for users
        /// whose data marks them as enrolled.
        /// </summary>
        private bool _isAutoReplenishmentManagementEnabled;

        /// <summary>
        /// Raised by OpenUrl with a non-empty URL; the page listening to this event decides how to
        /// open it.
        /// </summary>
        public event OnNavigateToUrl NavigateToUrl;
        public delegate void OnNavigateToUrl(string url); 
        #endregion

        #region Commands
        public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand;
        public ReactiveCommand<VideoCardContent, Unit> OpenVideoPlayerCommand;
        public ReactiveCommand<Unit, Unit> SetUpDashReplenishmentCommand;
        public ReactiveCommand<Unit, Unit> ManageDashReplenishmentCommand;

        public ReactiveCommand<Unit, Unit> AutoReplenishmentLearnMorePopOutCommand;
        public ReactiveCommand<Unit, Unit> AutoReplenishmentManagePopOutCommand;
        #endregion

        #region Public Observables
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; private set; }
        public IObservable<UsageForConsumable> ConsumableUsageObservable { get; private set; }
        public IObservable<Unit> ProductContentObservable { get; private set; }
        public IObservable<bool> UserGuideObservable { get; private set; }
        public IObservable<bool> VideosObservable { get; private set; }
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; private set; }

        #endregion

        #region Private Properties

        private ConnectedDevice _currentConnectedDevice;
        private List<ProductDetailsVideo> _videos;
        private List<SupportProductSelectedUserGuideViewModel> _userGuides;
        private ImageSource _maintenanceImage;
        private ReplenishableThing _replenishableThing;
        private Dictionary<string, ProductDetails> _productDetailsDictionary;
        private bool _isDrsEnabled;
        private List<RobotConsumableUsageViewModel> _consumableUsageList;
        /// <summary>
        /// Both helpers are created in WhenActivated and disposed with the activation, so the
        /// properties below read them only after activation.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _isRegisteredForDashReplenishment;
        private ObservableAsPropertyHelper<bool> _isDashReplenishmentActive;
        #endregion

        #region Public Properties
        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }
        public List<ProductDetailsVideo> Videos
        {
            get => _videos;
            set => this.RaiseAndSetIfChanged(ref _videos, value);
        }
        public List<SupportProductSelectedUserGuideViewModel> UserGuides
        {
            get => _userGuides;
            set => this.RaiseAndSetIfChanged(ref _userGuides, value);
        }
        public ImageSource MaintenanceImage
        {
            get => _maintenanceImage;
            set => this.RaiseAndSetIfChanged(ref _maintenanceImage, value);
        }
        public ReplenishableThing ReplenishableThing
        {
            get => _replenishableThing;
            set => this.RaiseAndSetIfChanged(ref _replenishableThing, value);
        }
        public Dictionary<string, ProductDetails> ProductDetailsDictionary
        {
            get => _productDetailsDictionary;
            set => this.RaiseAndSetIfChanged(ref _productDetailsDictionary, value);
        }
        public bool IsDrsEnabled
        {
            get => _isDrsEnabled;
            set => this.RaiseAndSetIfChanged(ref _isDrsEnabled, value);
        }
        public bool IsReplenishmentEnabled
        {
            get => _isReplenishmentEnabled;
            set => this.RaiseAndSetIfChanged(ref _isReplenishmentEnabled, value);
        }
        public bool IsAutoReplenishmentEnrollmentVisible
        {
            get => _isAutoReplenishmentEnrollmentVisible;
            set => this.RaiseAndSetIfChanged(ref _isAutoReplenishmentEnrollmentVisible, value);
        }
        public double AutoReplenishmentManagementOpacity
        {
            get => _autoReplenishmentManagementOpacity;
            set => this.RaiseAndSetIfChanged(ref _autoReplenishmentManagementOpacity, value);
        }
        public bool HasConsumables
        {
            get => _hasConsumables;
            set => this.RaiseAndSetIfChanged(ref _hasConsumables, value);
        }
        public List<RobotConsumableUsageViewModel> ConsumableUsageList
        {
            get => _consumableUsageList;
            set => this.RaiseAndSetIfChanged(ref _consumableUsageList, value);
        }
        public bool ViewAppearing
        {
            get => _viewAppearing;
            set => this.RaiseAndSetIfChanged(ref _viewAppearing, value);
        }

        /// <summary>
        /// These read the helper values, which stay false until ReplenishableThing is loaded and
        /// its path yields a value.
        /// </summary>
        public bool IsRegisteredForDashReplenishment => _isRegisteredForDashReplenishment.Value;
        public bool IsDashReplenishmentActive => _isDashReplenishmentActive.Value;
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores services and creates commands; no data is loaded until the view model is
        /// activated.
        /// </summary>
        public MappingMaintenanceViewModel(IAppStore store, IEmbeddedResourceService embeddedResourceService,
            IImageFileForModelNumber imageFileForModelNumber, IReplenishableThingRepository replenishableThingRepository, IProductService productService,
            IThingsService thingsService, IStringProvider stringProvider, IFeatureStatusService featureStatusService, IProductController productController,
            IPlatformService platformService, IUserService userService, IAnalyticsService analyticsService)
        {
            _thingsService = thingsService;
            _store = store;
            _replenishableThingRepository = replenishableThingRepository;
            _stringProvider = stringProvider;
            _userService = userService;
            _productService = productService;
            _productController = productController;
            _platformService = platformService;
            _embeddedResourceService = embeddedResourceService;
            _featureStatusService = featureStatusService;
            _analyticsService = analyticsService;

            // Runs on each activation and rebuilds every observable and property helper. The
            // disposables are tied to this activation, so the helpers are released when the view
            // deactivates.
            this.WhenActivated(async (CompositeDisposable disposable) =>
            {
                // Each device emission passed through Compact updates Sku, the image, the device
                // and the DRS flag as a side effect of Do. That happens only while something is
                // subscribed to this observable.
                CurrentDeviceObservable = _thingsService.ThingObservable(_productController.thingName)
                .Compact()
                .Do((device) =>
                {
                    CurrentConnectedDevice = device;
                    Sku = device.ModelNumber;
                    // The model type and color pick a product-specific maintenance image. A device
                    // with no ProductType gets DEFAULT_MODEL_TYPE and ModelColor.Unspecified.
                    MaintenanceImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.MaintenanceImage,
                        device.ProductType?.ModelType ?? DEFAULT_MODEL_TYPE, device.ProductType?.ModelColor ?? ModelColor.Unspecified));
                    // Asks the feature status service whether "DashReplenishment" is on for this
                    // device's base model number.
                    IsDrsEnabled = featureStatusService.GetStatus("DashReplenishment", device.ProductType?.BaseModelNumber);
                });

                // CombineLatest emits only after usage, device and dictionary have each produced a
                // value. In this code CurrentConnectedDevice is assigned by
                // CurrentDeviceObservable's Do, so consumable rows wait for that observable to
                // run.
                ConsumableUsageObservable = Observable.CombineLatest(_thingsService.ConsumableUsageObservable(_productController.thingName).Compact(),
                    this.WhenAnyValue(vm => vm.CurrentConnectedDevice).Compact(), this.WhenAnyValue(enc => enc.ProductDetailsDictionary).Compact(),
                    (usageForConsumable, device, productDetailsDictionary) =>
                    {
                        var modelType = device.ProductType?.ModelType ?? DEFAULT_MODEL_TYPE;

                        // The first emission, or any emission while the list is empty, builds the
                        // rows. Later emissions update the existing rows in place so the bound row
                        // view models keep their identity.
                        if (ConsumableUsageList == null || !ConsumableUsageList.Any())
                        {
                            // If the model number is not in the dictionary, productDetails stays
                            // null and the rows are built without e-commerce consumables.
                            productDetailsDictionary.TryGetValue(device.ModelNumber, out ProductDetails productDetails);

                            InitializeConsumableList(usageForConsumable.UsageConsumableList, productDetails, modelType);
                        }
                        else
                        {
                            UpdateConsumableList(usageForConsumable.UsageConsumableList, modelType);
                        }
                        return usageForConsumable;
                    });

                // Emits whenever a non-empty Sku or a new dictionary arrives and looks up
                // ProductDetails for the current Sku. The helpers called below accept a null
                // result.
                IObservable<ProductDetails> productObservable = this.WhenAnyValue(vm => vm.Sku)
                    .Where(sku => !string.IsNullOrEmpty(sku))
                    .CombineLatest(this.WhenAnyValue(vm => vm.ProductDetailsDictionary).Compact(),
                    (sku, productDetailsDictionary) => productDetailsDictionary.GetValueOrDefault(Sku));

                // Each product emission refreshes videos, guides and replenishment settings in
                // order. ConfigureReplenishment's returned task is not awaited here, so its
                // awaited parts can finish after Unit is emitted.
                ProductContentObservable = productObservable.Select((productDetails) =>
                {
                    SetSupportVideos(productDetails);
                    SetUserGuides(productDetails);
                    ConfigureReplenishment(productDetails);
                    return Unit.Default;
                });

                // Compact runs before Select, so these report whether the current list has any
                // items and emit nothing until a list has been set.
                VideosObservable = this.WhenAnyValue(s => s.Videos).Compact().Select(videos => videos.Any());
                UserGuideObservable = this.WhenAnyValue(s => s.UserGuides).Compact().Select(userGuides => userGuides.Any());

                // The spinner shows while the built row list is empty, for example when the device
                // reports no consumables.
                LoadingSpinnerIsVisibleObservable = this.WhenAnyValue(x => x.ConsumableUsageList).Compact().Select((s) => s.Count == 0);

                // The nested WhenAnyValue path follows ReplenishableThing, so no value is produced
                // until GetProductDetails assigns a ReplenishableThing.
                _isRegisteredForDashReplenishment = this.WhenAnyValue(vm => vm.ReplenishableThing.IsRegisteredForDashReplenishment)
                    .ToProperty(this, vm => vm.IsRegisteredForDashReplenishment).DisposeWith(disposable);

                // Replenishment counts as active when the DRS token is non-empty: a null or ""
                // token gives false, and any other string gives true.
                _isDashReplenishmentActive = this.WhenAnyValue(vm => vm.ReplenishableThing.DrsToken)
                    .Select(token => !String.IsNullOrEmpty(token))
                    .ToProperty(this, vm => vm.IsDashReplenishmentActive).DisposeWith(disposable);

                // Video resources load first, then product details. Any exception from either is
                // logged and the rest of activation still completes, leaving the dictionary or
                // replenishable thing unset.
                try
                {
                    await LoadVideoPlayerResources();
                    await GetProductDetails();
                }
                catch (Exception exception)
                {
                    StructuredLogger.Error($"Unable to load maintenance content: {exception}", SLogProductFamily.Unknown, SLogSubComponent.Unknown);
                }
            });

            // The selected guide's URL is dispatched to the store. The same command instance is
            // attached to every guide view model built in SetUserGuides.
            SelectUserGuideCommand = ReactiveCommand.Create<SupportProductSelectedUserGuideViewModel>(selected =>
            {
                _store.Dispatch(new UserGuideSelected(selected.UserGuideUrl));
            });

            OpenVideoPlayerCommand = ReactiveCommand.Create<VideoCardContent>(content =>
            {
                // A URL that does not parse as an absolute URI shows the broken-link alert and
                // nothing is played.
                if (!Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out _))
                {
                    var title = stringProvider.GetString("video_link_broken_error_title");
                    var message = stringProvider.GetString("video_link_broken_error_message");
                    _store.Dispatch(new ShowErrorAlert(title, message, "icon_warning_critical"));
                }
                else if( _platformService.GetPlatform() == Obroria.Utils.PlatformOS.iOS)
                {
                    // On iOS the video plays inline using the HTML and script from
                    // LoadVideoPlayerResources. If that load failed, these values remain null.
                    content.WebViewHtml = _videoPlayerHtml;
                    content.WebViewJavascript = _videoPlayerScript;
                    content.LoadVideo();
                }
                else
                {
                    // Other platforms hand the URL to the store to open the video outside the
                    // card.
                    _store.Dispatch(new Obroria.Redux.Actions.LandingPage.OpenVideo(content.VideoUrl));
                }
            });

            // Both DRS commands only dispatch the product controller's thing name; the store
            // handles setup and management.
            SetUpDashReplenishmentCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new SetUpDashReplenishmentSelected(_productController.thingName));
            });

            ManageDashReplenishmentCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new ManageDashReplenishmentSelected(_productController.thingName));
            });

            // Opens the learn-more URL set by ConfigureReplenishment. Before that is set the URL
            // is null and OpenUrl does nothing.
            AutoReplenishmentLearnMorePopOutCommand = ReactiveCommand.Create(() =>
            {
                OpenUrl( _autoReplenishLearnMoreUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentLearnMoreSelected);
            });

            AutoReplenishmentManagePopOutCommand = ReactiveCommand.Create(() =>
            {
                // Without enrollment the command is a no-op, matching the dimmed 0.4 opacity shown
                // to unenrolled users.
                if (_isAutoReplenishmentManagementEnabled)
                {
                    OpenUrl( _autoReplenishManagementUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentManagementSelected);
                }
            });
        }
        #endregion//Constructor

        /// <summary>
        /// Loads the embedded player HTML and script on iOS only, since only the iOS branch of
        /// OpenVideoPlayerCommand uses them. The work runs on a thread-pool task, and failures are
        /// logged and swallowed.
        /// </summary>
        private async Task LoadVideoPlayerResources()
        {
            if ( _platformService.GetPlatform() == Obroria.Utils.PlatformOS.iOS)
            {
                await Task.Run( () =>
                {
                    try
                    {
                        // The resources are read from the assembly named "Obroria", so they must
                        // stay embedded under these names there.
                        var assembly = Assembly.Load(new AssemblyName("Obroria"));
                        _videoPlayerHtml = _embeddedResourceService.GetEmbeddedResourceString(assembly, "VideoPlayer.html");
                        _videoPlayerScript = _embeddedResourceService.GetEmbeddedResourceString(assembly, "VideoPlayerScript.js");
                    }
                    catch (Exception exception)
                    {
                        StructuredLogger.Error($"Unable to load video player resources: {exception}", SLogProductFamily.Unknown, SLogSubComponent.Unknown);
                    }
                });
            }
        }

        /// <summary>
        /// Setting ProductDetailsDictionary triggers the product and consumable pipelines.
        /// ReplenishableThing is fetched afterwards, so the DRS properties update later.
        /// </summary>
        private async Task GetProductDetails()
        {
            ProductDetailsDictionary = await _productService.GetProductDetails();
            ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(_productController.thingName);
        }

        /// <summary>
        /// A missing product gives an empty list, so VideosObservable emits false rather than
        /// nothing.
        /// </summary>
        private void SetSupportVideos(ProductDetails productDetails)
        {
            Videos = productDetails?.Videos ?? new List<ProductDetailsVideo>();
        }

        private void SetUserGuides(ProductDetails productDetails)
        {
            // UserGuides is not checked for null here, so a product with a null guide list is not
            // handled.
            if (productDetails != null && productDetails.UserGuides.Any())
            {
                UserGuides = productDetails.UserGuides.Select(userGuide =>
                {
                    var imageSource = "icon_pdf";

                    // Every guide gets the same PDF icon and shares SelectUserGuideCommand, so a
                    // tap on any guide dispatches that guide's URL.
                    return new SupportProductSelectedUserGuideViewModel
                    {
                        ImageSource = ImageSource.FromFile(imageSource),
                        UserGuideUrl = userGuide.Url,
                        Name = userGuide.Title,
                        SelectUserGuideCommand = SelectUserGuideCommand
                    };
                }).ToList();
            }
            else
            {
                UserGuides = new List<SupportProductSelectedUserGuideViewModel>();
            }
        }

        /// <summary>
        /// Determines whether auto-replenishment is offered and whether management is enabled. It
        /// depends on the user region, a feature flag, both URLs and the user's enrollment.
        /// </summary>
        private async Task ConfigureReplenishment(ProductDetails productDetails)
        {
            // The region is fetched once per view model and cached for later product emissions.
            if (_userRegion == null)
            {
                _userRegion = await _userService.GetUserRegion();
            }

            // Uses CurrentConnectedDevice, so this runs correctly only after a device has been
            // received.
            IsReplenishmentEnabled = _featureStatusService.GetStatus("ReplenishmentEnabled", CurrentConnectedDevice.BaseModelNumber, _userRegion);

            if (IsReplenishmentEnabled)
            {
                string callToActionUrl = productDetails?.ObroriaAutoReplenishment?.CallToActionUrl;
                string manageUrl = _productService.GetObroriaLocallyStoredUrl(_userRegion, UrlType.AutoReplenishmentManagementUrl, CurrentConnectedDevice.BaseModelNumber);

                // Both the product's call-to-action URL and the locally stored management URL must
                // be non-empty. Otherwise the URLs and the enrollment state keep their previous
                // values.
                if (!string.IsNullOrEmpty(manageUrl) && !string.IsNullOrEmpty(callToActionUrl))
                {
                    _autoReplenishLearnMoreUrl = callToActionUrl;
                    _autoReplenishManagementUrl = manageUrl;

                    UserData userData = await _userService.UserData();
                    // With no user data, visibility, management gating and opacity keep their
                    // previous values; at first these are hidden, disabled and 0.4.
                    if (userData != null)
                    {
                        // Enrolled users get management at full opacity with no enrollment prompt.
                        // Others see the prompt, with management disabled and dimmed.
                        if (userData.ObroriaAutoReplenishmentEnrolled)
                        {
                            IsAutoReplenishmentEnrollmentVisible = false;
                            _isAutoReplenishmentManagementEnabled = true;
                            AutoReplenishmentManagementOpacity = 1;
                        }
                        else
                        {
                            IsAutoReplenishmentEnrollmentVisible = true;
                            _isAutoReplenishmentManagementEnabled = false; 
                            AutoReplenishmentManagementOpacity = 0.4;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one row view model per reported consumable and computes its percentage, label,
        /// color, status text and purchasable products.
        /// </summary>
        private void InitializeConsumableList(IList<UsageConsumableItem> usageConsumableList, ProductDetails productDetails, ModelType modelType)
        {
            // Rows are sorted by percent and then by name. For example, items at 80 and 20 percent
            // list the 20 percent item first, and ties at 50 percent order alphabetically.
            ConsumableUsageList = usageConsumableList.OrderBy(o => o.Percent).ThenBy(o => o.Name).Select(uc =>
            {
                var usageKey = uc.Name;

                var usage = new DeviceUsage {
                    Current = Convert.ToDecimal(uc.Current),
                    Maximum = Convert.ToDecimal(uc.Maximum),
                    Percent = Convert.ToDecimal(uc.Percent),
                    Units = uc.Units
                };

                // Only usage reported in "ounces" counts as liquid. That turns on
                // ShowAbsoluteValue and is passed on to the reset modal.
                bool isUsageLiquid = (usage.Units == "ounces");
                var consumableUsageDefinition = new ConsumableUsageDefinition()
                {
                    ColorRanges = ConsumableUsageDefinition.UsageColorRanges,
                    StatusModifierRanges = ConsumableUsageDefinition.UsageStatusModifierRanges,
                    ShowAbsoluteValue = isUsageLiquid
                };

                // The helper returns the percentage, its display label and a color chosen from
                // UsageColorRanges, taking the user's units of measure into account.
                ConsumableUsageDefinitionEx.GetPercentageAndTextAndColor(consumableUsageDefinition, usage, _stringProvider, _userService.UnitsOfMeasure, out decimal percent, out string percentLabel, out Xamarin.Forms.Color labelColor);

                // Matches the consumable name against the product's consumables case-insensitively
                // and keeps only entries that have e-commerce data. With no match the result is
                // null, and an empty collection is used below.
                var consumableProductEcommerce = productDetails?.Consumables?.GetValueCaseInsensitiveOrDefault(usageKey)?.Compact()
                    .Where(w => w.CosumableProductEcommerce != null)
                    .Select(s => s.CosumableProductEcommerce).ToList();

                string typeDescription = modelType.GetDescription();
                var percentageStatusMod = UsageDefinitionEx.GetPercentageStatusModifier(consumableUsageDefinition, percent);
                // The key combines the consumable name and the status modifier for the percentage.
                // It is first looked up with the model's description prefix.
                string statusDescriptionKey = $"_{usageKey}_status_{percentageStatusMod}";
                string statusDescription = _stringProvider.GetStringOrEmpty($"{typeDescription}{statusDescriptionKey}");
                // If the model-specific string is empty, the SpinWave2 string with the same key is
                // used, so other models can share its status texts.
                if (string.IsNullOrEmpty(statusDescription)) statusDescription = _stringProvider.GetString($"{ModelType.SpinWave2.GetDescription()}{statusDescriptionKey}");

                // Rows observe ViewAppearing on the main thread. Percentage is scaled to 0–1, so
                // 35 becomes 0.35. AutomationId is the upper-cased consumable name.
                var robotConsumableUsageVm = new RobotConsumableUsageViewModel(this.WhenAnyValue(vm => vm.ViewAppearing).ObserveOn(RxApp.MainThreadScheduler))
                {
                    ImageSource = $"illustration_{modelType.GetDescription()}_{usageKey}",
                    Percentage = Convert.ToSingle(percent / new decimal(100)),
                    PercentageText = percentLabel,
                    PercentageTextColor = labelColor,
                    TypeLabelText = _stringProvider.GetString($"consumable_{usageKey}"),
                    AutomationId = usageKey.ToUpper(),
                    TypeDescription = statusDescription,
                    Consumables = new ObservableCollection<ConsumableProductEcommerce>(consumableProductEcommerce ?? new List<ConsumableProductEcommerce>()),
                    ConsumableLabelHeaderText = _stringProvider.GetString($"consumable_{usageKey}_label"),
                    InformationCommand = ReactiveCommand.Create(() =>
                    {
                        _store.Dispatch(new ShowConsumableInformationModal(modelType, usageKey));
                    }),
                    ResetUsageCommand = ReactiveCommand.Create(() =>
                    {
                        // The reset modal reads CurrentConnectedDevice when tapped, not when the
                        // row was built, and passes the usage item captured at build time.
                        _store.Dispatch(new ShowResetModal(CurrentConnectedDevice.ThingName, CurrentConnectedDevice.ProductType?.ModelType ?? DEFAULT_MODEL_TYPE, uc, isUsageLiquid));
                    })
                };
                return robotConsumableUsageVm;
            }).ToList();
        }

        /// <summary>
        /// Refreshes existing rows from new usage data. Consumables that have no row are ignored,
        /// and rows are never added, removed or re-sorted here.
        /// </summary>
        private void UpdateConsumableList(IList<UsageConsumableItem> usageConsumableList, ModelType modelType)
        {
            foreach (var uc in usageConsumableList)
            {
                var usageKey = uc.Name;

                // Rows are matched by their localized label, so two consumables sharing a label
                // string would update the same row.
                var usageConsumable = ConsumableUsageList.FirstOrDefault(cu => cu.TypeLabelText == _stringProvider.GetString($"consumable_{usageKey}"));

                if (usageConsumable != null)
                {
                    var usage = new DeviceUsage
                    {
                        Current = Convert.ToDecimal(uc.Current),
                        Maximum = Convert.ToDecimal(uc.Maximum),
                        Percent = Convert.ToDecimal(uc.Percent),
                        Units = uc.Units
                    };

                    bool isUsageLiquid = (usage.Units == "ounces");
                    var consumableUsageDefinition = new ConsumableUsageDefinition()
                    {
                        ColorRanges = ConsumableUsageDefinition.UsageColorRanges,
                        StatusModifierRanges = ConsumableUsageDefinition.UsageStatusModifierRanges,
                        ShowAbsoluteValue = isUsageLiquid
                    };

                    ConsumableUsageDefinitionEx.GetPercentageAndTextAndColor(consumableUsageDefinition, usage, _stringProvider, _userService.UnitsOfMeasure, out decimal percent, out string percentLabel, out Xamarin.Forms.Color labelColor);

                    string typeDescription = modelType.GetDescription();
                    var percentageStatusMod = UsageDefinitionEx.GetPercentageStatusModifier(consumableUsageDefinition, percent);
                    string statusDescriptionKey = $"_{usageKey}_status_{percentageStatusMod}";
                    string statusDescription = _stringProvider.GetStringOrEmpty($"{typeDescription}{statusDescriptionKey}");
                    if (string.IsNullOrEmpty(statusDescription)) statusDescription = _stringProvider.GetString($"{ModelType.SpinWave2.GetDescription()}{statusDescriptionKey}");

                    // Only the percentage, label, color and status text change. Image, products
                    // and commands stay as first built.
                    usageConsumable.Percentage = Convert.ToSingle(percent / new decimal(100));
                    usageConsumable.PercentageText = percentLabel;
                    usageConsumable.PercentageTextColor = labelColor;
                    usageConsumable.TypeDescription = statusDescription;
                }
            }
        }

        /// <summary>
        /// Ignores null or empty URLs. Otherwise it records the analytics event for the maintenance
        /// page, logs the URL and raises NavigateToUrl.
        /// </summary>
        private void OpenUrl( string url, string analyticsToken)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _analyticsService.TrackEvent(AnalyticsConstants.MultisurfaceMaintenancePage.PageName, analyticsToken);
                StructuredLogger.Debug($"Open URL {url}", SLogProductFamily.Unknown, SLogSubComponent.Unknown);
                // If nothing has subscribed to NavigateToUrl, the event is logged and tracked but
                // no navigation occurs.
                NavigateToUrl?.Invoke(url);
            }
        }
    }
}
