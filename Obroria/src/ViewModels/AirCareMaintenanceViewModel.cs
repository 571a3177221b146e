/*
 * Drives the maintenance screen for one connected air-care device, identified by the product
 * controller's thing name. On activation it builds observables for the view to subscribe to. The
 * device stream sets CurrentConnectedDevice, Sku and the image. Those values, plus the product
 * details and replenishable thing loaded afterwards, feed the consumable rows, videos, user guides
 * and auto-replenishment state. The observables are cold, so their side effects run only once
 * subscribed, and the device stream must emit first because the consumable and replenishment work
 * both read CurrentConnectedDevice. Commands turn user taps into store dispatches or NavigateToUrl
 * events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.Persistence;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.Redux.Actions.ProductControl.Robot;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Status;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using Obroria.Ui.Support;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.RobotCore.Api.Client.Models;
using ReactiveUI.XamForms;
using Obroria.Redux.Actions.ProductControl.Consumables;
using StructuredLogging;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.ProductControlV2.SupportSection;
using Obroria.Redux.Actions.ProductPage;
using Xamarin.Essentials;

namespace Obroria.ViewModels
{
    public class AirCareMaintenanceViewModel : ViewModelBase
    {
        /// <summary>
        /// Fallback model type for the reset modal when the device reports no product type; the
        /// other lookups here fall back to Air320 directly.
        /// </summary>
        private const ModelType DEFAULT_MODEL_TYPE = ModelType.Air320;

        /// <summary>
        /// Embedded player page and script, filled only on iOS by LoadVideoPlayerResources and
        /// handed to a video card when it opens; they stay null on other platforms or if loading
        /// fails.
        /// </summary>
        private string _videoPlayerHtml;
        private string _videoPlayerScript;
        /// <summary>
        /// Starts empty rather than null so the non-empty filter in ProductContentObservable drops
        /// the initial WhenAnyValue emission.
        /// </summary>
        private string _sku = string.Empty;

        /// <summary>
        /// Cached after the first lookup in ConfigureReplenishment, so later product-content
        /// emissions do not ask the user service again.
        /// </summary>
        private string _userRegion;
        /// <summary>
        /// Both URLs are set together and only when neither is empty; the pop-out commands read
        /// them through OpenUrl.
        /// </summary>
        private string _autoReplenishLearnMoreUrl;
        private string _autoReplenishManagementUrl;

        private bool _isReplenishmentEnabled = false;
        private bool _isAutoReplenishmentEnrollmentVisible = false;
        /// <summary>
        /// Gates AutoReplenishmentManagePopOutCommand and becomes true only after user data shows
        /// enrollment.
        /// </summary>
        private bool _isAutoReplenishmentManagementEnabled = false;
        /// <summary>
        /// Starts at the dimmed value used for the not-enrolled state, matching
        /// _isAutoReplenishmentManagementEnabled being false.
        /// </summary>
        private double _autoReplenishmentManagementOpacity = 0.4;

        private readonly IAppStore _store;
        private readonly IThingsService _thingsService;
        private readonly IReplenishableThingRepository _replenishableThingRepository;
        private readonly IStringProvider _stringProvider;
        private readonly IUserService _userService;
        private readonly IProductService _productService;
        private readonly IProductController _productController;
        private readonly IPlatformService _platformService;
        private readonly IEmbeddedResourceService _embeddedResourceService;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly IAnalyticsService _analyticsService;

        public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand;
        public ReactiveCommand<VideoCardContent, Unit> OpenVideoPlayerCommand;
        public ReactiveCommand<Unit, Unit> SetUpDashReplenishmentCommand;
        public ReactiveCommand<Unit, Unit> ManageDashReplenishmentCommand;
        public ReactiveCommand<Unit, Unit> AutoReplenishmentLearnMorePopOutCommand;
        public ReactiveCommand<Unit, Unit> AutoReplenishmentManagePopOutCommand;

        /// <summary>
        /// Assigned on activation; the view has to subscribe for the Do side effects (device, SKU,
        /// image, DRS flag) to take place.
        /// </summary>
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; private set; }
        public IObservable<UsageForConsumable> ConsumableUsageObservable { get; private set; }
        public IObservable<Unit> ProductContentObservable { get; private set; }
        public IObservable<bool> UserGuideObservable { get; private set; }
        public IObservable<bool> VideosObservable { get; private set; }
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; private set; }

        public delegate void OnNavigateToUrl(string url);
        public event OnNavigateToUrl NavigateToUrl;

        private ConnectedDevice _currentConnectedDevice;
        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        private List<ProductDetailsVideo> _videos;
        public List<ProductDetailsVideo> Videos
        {
            get => _videos;
            set => this.RaiseAndSetIfChanged(ref _videos, value);
        }

        private List<SupportProductSelectedUserGuideViewModel> _userGuides;
        public List<SupportProductSelectedUserGuideViewModel> UserGuides
        {
            get => _userGuides;
            set => this.RaiseAndSetIfChanged(ref _userGuides, value);
        }

        private ImageSource _maintenanceImage;
        public ImageSource MaintenanceImage
        {
            get => _maintenanceImage;
            set => this.RaiseAndSetIfChanged(ref _maintenanceImage, value);
        }

        private ReplenishableThing _replenishableThing;
        public ReplenishableThing ReplenishableThing
        {
            get => _replenishableThing;
            set => this.RaiseAndSetIfChanged(ref _replenishableThing, value);
        }

        /// <summary>
        /// Keyed by model number: the consumable stream looks up the device's ModelNumber, and the
        /// content stream looks up the SKU, which the device stream sets to that same value.
        /// </summary>
        private Dictionary<string, ProductDetails> _productDetailsDictionary;
        public Dictionary<string, ProductDetails> ProductDetailsDictionary
        {
            get => _productDetailsDictionary;
            set => this.RaiseAndSetIfChanged(ref _productDetailsDictionary, value);
        }

        private bool _isDrsEnabled;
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

        private bool _hasConsumables = true;
        public bool HasConsumables
        {
            get => _hasConsumables;
            set => this.RaiseAndSetIfChanged(ref _hasConsumables, value);
        }

        private List<RobotConsumableUsageViewModel> _consumableUsageList;
        public List<RobotConsumableUsageViewModel> ConsumableUsageList
        {
            get => _consumableUsageList;
            set => this.RaiseAndSetIfChanged(ref _consumableUsageList, value);
        }

        /// <summary>
        /// Handed to every consumable row as a main-thread observable, so the rows can react to the
        /// view appearing.
        /// </summary>
        private bool _viewAppearing = true;
        public bool ViewAppearing
        {
            get => _viewAppearing;
            set => this.RaiseAndSetIfChanged(ref _viewAppearing, value);
        }

        public string Sku
        {
            get => _sku;
            set => this.RaiseAndSetIfChanged(ref _sku, value);
        }

        /// <summary>
        /// Backed by ToProperty during activation, so the property can only be read once activation
        /// has assigned the helper.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _isRegisteredForDashReplenishment;
        public bool IsRegisteredForDashReplenishment => _isRegisteredForDashReplenishment.Value;

        private ObservableAsPropertyHelper<bool> _isDashReplenishmentActive;
        public bool IsDashReplenishmentActive => _isDashReplenishmentActive.Value;

        public AirCareMaintenanceViewModel(
            IAppStore store,
            IEmbeddedResourceService embeddedResourceService,
            IImageFileForModelNumber imageFileForModelNumber,
            IReplenishableThingRepository replenishableThingRepository,
            IProductService productService,
            IThingsService thingsService,
            IStringProvider stringProvider,
            IFeatureStatusService featureStatusService,
            IProductController productController,
            IPlatformService platformService,
            IUserService userService,
            IAnalyticsService analyticsService)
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

            // Everything inside runs on each activation; the stream properties are reassigned
            // every time, while the two ToProperty subscriptions are disposed on deactivation.
            this.WhenActivated(async disposable =>
            {
                CurrentDeviceObservable = _thingsService.ThingObservable(_productController.thingName).Compact()
                    .Do(device =>
                    {
                        CurrentConnectedDevice = device;
                        Sku = device.ModelNumber;
                        // Falls back to Air320 and an unspecified color when the device has no
                        // product type, so an image name is still requested.
                        MaintenanceImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.MaintenanceImage, device.ProductType?.ModelType ?? ModelType.Air320, device.ProductType?.ModelColor ?? ModelColor.Unspecified));
                        // Dash Replenishment availability is a feature flag checked per base model
                        // number.
                        IsDrsEnabled = featureStatusService.GetStatus("DashReplenishment", device.ProductType?.BaseModelNumber);
                    });

                // CombineLatest waits until usage, the current device and the product details
                // dictionary have all produced values, then runs again on each new value from any
                // of them. The first pass, while the row list is empty, builds the rows; later
                // passes update them in place, so the row order set at build time is kept.
                ConsumableUsageObservable = Observable.CombineLatest(
                _thingsService.ConsumableUsageObservable(_productController.thingName).Compact(),
                this.WhenAnyValue(vm => vm.CurrentConnectedDevice).Compact(),
                this.WhenAnyValue(vm => vm.ProductDetailsDictionary).Compact(),
                (usageForConsumable, device, productDetailsDictionary) =>
                {
                    var modelType = device.ProductType?.ModelType ?? ModelType.Air320;
                    if (ConsumableUsageList == null || !ConsumableUsageList.Any())
                    {
                        // TryGetValue leaves productDetails null for an unknown model number;
                        // InitializeConsumableList then builds rows without purchasable
                        // consumables.
                        productDetailsDictionary.TryGetValue(device.ModelNumber, out var productDetails);
                        InitializeConsumableList(usageForConsumable.UsageConsumableList, productDetails, modelType);
                    }
                    else
                    {
                        UpdateConsumableList(usageForConsumable.UsageConsumableList, modelType);
                    }

                    return usageForConsumable;
                });


                // Emits once a non-empty SKU and the product details are both present. A SKU
                // missing from the dictionary yields null details, which the setters turn into
                // empty video and guide lists.
                ProductContentObservable = this.WhenAnyValue(vm => vm.Sku)
                    .Where(sku => !string.IsNullOrEmpty(sku))
                    .CombineLatest(
                        this.WhenAnyValue(vm => vm.ProductDetailsDictionary).Compact(), (sku, productDetailsDictionary) => productDetailsDictionary.GetValueOrDefault(Sku)).Select(productDetails =>
                        {
                            SetSupportVideos(productDetails);
                            SetUserGuides(productDetails);
                            // Returns a Task that is not awaited here, so the replenishment flags
                            // change whenever its user-service calls finish, after this emission.
                            ConfigureReplenishment(productDetails);

                            return Unit.Default;
                        });

                // True when the list is non-empty; the empty-list fallback in SetSupportVideos
                // lets this emit false instead of staying silent, and the same holds for user
                // guides below.
                VideosObservable = this.WhenAnyValue(vm => vm.Videos).Compact().Select(videos => videos.Any());

                UserGuideObservable = this.WhenAnyValue(vm => vm.UserGuides).Compact().Select(userGuides => userGuides.Any());

                // The spinner shows while the row list exists but holds no rows, for example when
                // the device reports no consumables.
                LoadingSpinnerIsVisibleObservable = this.WhenAnyValue(vm => vm.ConsumableUsageList).Compact().Select(s => s.Count == 0);

                // Follows the nested ReplenishableThing property, so it starts reflecting real
                // data once GetProductDetails assigns the replenishable thing.
                _isRegisteredForDashReplenishment = this.WhenAnyValue(vm => vm.ReplenishableThing.IsRegisteredForDashReplenishment).ToProperty(this, vm => vm.IsRegisteredForDashReplenishment)
                    .DisposeWith(disposable);

                // Active means a non-empty DRS token is present; a null or empty token counts as
                // inactive.
                _isDashReplenishmentActive = this.WhenAnyValue(vm => vm.ReplenishableThing.DrsToken)
                .Select(token => !string.IsNullOrEmpty(token))
                .ToProperty(this, vm => vm.IsDashReplenishmentActive)
                .DisposeWith(disposable);

                // Video resources load first. A failure while fetching product details is logged
                // and leaves the dictionary null, so the consumable and content streams never
                // emit.
                try
                {
                    await LoadVideoPlayerResources();
                    await GetProductDetails();
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Unable to load maintenance content: {ex}");
                }
            });

            // Every user-guide row shares this command, which dispatches the selected guide's URL
            // to the store.
            SelectUserGuideCommand = ReactiveCommand.Create<SupportProductSelectedUserGuideViewModel>(selected =>
                _store.Dispatch(new UserGuideSelected(selected.UserGuideUrl)));

            OpenVideoPlayerCommand = ReactiveCommand.Create<VideoCardContent>(content =>
            {
                // Rejects anything that does not parse as an absolute URI, such as an empty or
                // relative link, by showing an error alert instead of opening a player.
                if (!Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out _))
                {
                    var errorTitle = stringProvider.GetString("video_link_broken_error_title");
                    var errorMessage = stringProvider.GetString("video_link_broken_error_message");
                    _store.Dispatch(new ShowErrorAlert(errorTitle, errorMessage, "icon_warning_critical"));
                    return;
                }

                // iOS plays inside the card's web view using the embedded page and script; other
                // platforms hand the URL to the store to open.
                if (_platformService.GetPlatform() == PlatformOS.iOS)
                {
                    content.WebViewHtml = _videoPlayerHtml;
                    content.WebViewJavascript = _videoPlayerScript;
                    content.LoadVideo();
                }
                else
                    _store.Dispatch(new OpenVideo(content.VideoUrl));
            });

            // Both Dash Replenishment commands identify the device by its thing name only.
            SetUpDashReplenishmentCommand = ReactiveCommand.Create(() => _store.Dispatch(new SetUpDashReplenishmentSelected(_productController.thingName, "")));
            ManageDashReplenishmentCommand = ReactiveCommand.Create(() => _store.Dispatch(new ManageDashReplenishmentSelected(_productController.thingName, "")));

            // Learn-more opens whenever its URL is set; the management command below also requires
            // enrollment.
            AutoReplenishmentLearnMorePopOutCommand = ReactiveCommand.Create(() => OpenUrl(_autoReplenishLearnMoreUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentLearnMoreSelected));
            AutoReplenishmentManagePopOutCommand = ReactiveCommand.Create(() =>
            {
                if (_isAutoReplenishmentManagementEnabled)
                {
                    OpenUrl(_autoReplenishManagementUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentManagementSelected);
                }
            });
        }

        private async Task LoadVideoPlayerResources()
        {
            // Only iOS needs these resources, since the other platforms open videos through the
            // store.
            if (_platformService.GetPlatform() == PlatformOS.iOS)
            {
                // Reads the resources on a worker thread and catches its own errors, so a failure
                // leaves both strings null without stopping GetProductDetails.
                await Task.Run(() =>
                {
                    try
                    {
                        _videoPlayerHtml = _embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                        _videoPlayerScript = _embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Error($"Unable to load video player resources: {ex}");
                    }
                });
            }
        }

        private async Task GetProductDetails()
        {
            // Setting this dictionary releases the consumable and content streams; the
            // replenishable thing is fetched only after the dictionary arrives.
            ProductDetailsDictionary = await _productService.GetProductDetails(false);
            ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(_productController.thingName);
        }

        private void SetSupportVideos(ProductDetails productDetails)
        {
            // An empty list instead of null keeps VideosObservable emitting, so the section can
            // hide.
            Videos = productDetails?.Videos ?? new List<ProductDetailsVideo>();
        }

        private void SetUserGuides(ProductDetails productDetails)
        {
            // Missing details, or details with no guides, produce an empty list, which makes
            // UserGuideObservable emit false.
            if (productDetails != null && productDetails.UserGuides.Any())
            {
                UserGuides = productDetails.UserGuides.Select(userGuide =>
                    {
                        // Every guide gets the same PDF icon and the shared selection command.
                        var image = "icon_pdf";
                        return new SupportProductSelectedUserGuideViewModel
                        {
                            ImageSource = ImageSource.FromFile(image),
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
        /// Reads CurrentConnectedDevice, so it relies on the device stream having emitted already.
        /// When the feature flag for the base model and region is off, when either URL is missing,
        /// or when user data is null, the enrollment flags and opacity keep their previous values.
        /// </summary>
        private async Task ConfigureReplenishment(ProductDetails productDetails)
        {
            // ??= fetches the region only while the cached value is null, so a null result is
            // fetched again next time.
            _userRegion ??= await _userService.GetUserRegion();
            IsReplenishmentEnabled = _featureStatusService.GetStatus("ReplenishmentEnabled",
                CurrentConnectedDevice.BaseModelNumber, _userRegion);

            if (IsReplenishmentEnabled)
            {
                var callToActionUrl = productDetails?.ObroriaAutoReplenishment?.CallToActionUrl;
                var manageUrl = _productService.GetObroriaLocallyStoredUrl(_userRegion, UrlType.AutoReplenishmentManagementUrl,
                    CurrentConnectedDevice.BaseModelNumber);
                
                // Both URLs must be present, because the learn-more and management pop-outs each
                // open one of them.
                if (!string.IsNullOrEmpty(manageUrl) && !string.IsNullOrEmpty(callToActionUrl))
                {
                    _autoReplenishLearnMoreUrl = callToActionUrl;
                    _autoReplenishManagementUrl = manageUrl;

                    var userData = await _userService.UserData(false);

                    if (userData != null)
                    {
                        // Enrolled users get an active management link at full opacity and no
                        // enrollment prompt; all others see the prompt and a dimmed, inert
                        // management link.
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
        /// Builds one row per reported consumable, ordered by ascending Percent and then by Name.
        /// For example, usages of 80 for brush and 20 for pmFilter list pmFilter first; ties such
        /// as two at 50 fall back to alphabetical order.
        /// </summary>
        private void InitializeConsumableList(IList<UsageConsumableItem> usageConsumableList, ProductDetails productDetails, ModelType modelType)
        {
            ConsumableUsageList = usageConsumableList.OrderBy(o => o.Percent).ThenBy(o => o.Name)
                .Select(uc =>
                {
                    var usageKey = uc.Name;
                    
                    // Product content is looked up under "filter" for the pmFilter consumable.
                    var filterKey = usageKey == "pmFilter" ? "filter" : usageKey;
                    
                    var usage = new DeviceUsage
                    {
                        Current = Convert.ToDecimal(uc.Current),
                        Maximum = Convert.ToDecimal(uc.Maximum),
                        Percent = Convert.ToDecimal(uc.Percent),
                        Units = uc.Units
                    };
                    // Usage measured in ounces is treated as liquid; the flag sets
                    // ShowAbsoluteValue and is passed on to the reset modal.
                    var isUsageLiquid = usage.Units == "ounces";
                    var usageDefinition = new ConsumableUsageDefinition
                    {
                        ColorRanges = ConsumableUsageDefinition.UsageColorRanges,
                        StatusModifierRanges = ConsumableUsageDefinition.UsageStatusModifierRanges,
                        ShowAbsoluteValue = isUsageLiquid
                    };
                    // Produces the displayed percentage, text and color from the usage, using the
                    // user's units of measure.
                    usageDefinition.GetPercentageAndTextAndColor(usage, _stringProvider, _userService.UnitsOfMeasure, out var percentage, out var text,
                        out var color);
                
                    // Keeps only entries with e-commerce data. A missing details object or key
                    // gives null, which is replaced by an empty collection when the row is built.
                    var consumables = productDetails?.Consumables?.GetValueCaseInsensitiveOrDefault(filterKey)?.Compact()
                        .Where(w => w.CosumableProductEcommerce != null).Select(s => s.CosumableProductEcommerce)
                        .ToList();

                    var categoryDescription = modelType.GetDescription();
                    var multisurfaceMaintenanceContentType = UsageDefinitionEx.GetPercentageStatusModifier(usageDefinition, percentage);
                    
                    // Example: for usage key pmFilter with status modifier M, the key is the model
                    // description followed by _pmFilter_status_M; if that string is missing, the
                    // same suffix is tried under the Air320 description.
                    var consumableLocalizationKey = $"_{usageKey}_status_{multisurfaceMaintenanceContentType}";
                    var typeDescription = _stringProvider.GetStringOrEmpty($"{categoryDescription}{consumableLocalizationKey}");

                    if (string.IsNullOrEmpty(typeDescription))
                        typeDescription = _stringProvider.GetString($"{ModelType.Air320.GetDescription()}{consumableLocalizationKey}");
                    
                    // Each row receives ViewAppearing observed on the main thread scheduler.
                    return new RobotConsumableUsageViewModel(this.WhenAnyValue(vm => vm.ViewAppearing).ObserveOn(RxApp.MainThreadScheduler))
                    {
                        ImageSource = $"illustration_{modelType.GetDescription()}_{usageKey}",
                        Percentage = Convert.ToSingle(percentage / 100),
                        PercentageText = text,
                        PercentageTextColor = color,
                        TypeLabelText = _stringProvider.GetString($"consumable_{usageKey}"),
                        AutomationId =usageKey.ToUpper(),
                        TypeDescription = typeDescription,
                        Consumables = new ObservableCollection<ConsumableProductEcommerce>(consumables ?? new List<ConsumableProductEcommerce>()),
                        ConsumableLabelHeaderText = _stringProvider.GetString($"consumable_{usageKey}_label"),
                        InformationCommand = ReactiveCommand.Create(() =>
                        {
                            _store.Dispatch(new ShowConsumableInformationModal(modelType, usageKey));
                        }),
                        ResetUsageCommand = ReactiveCommand.Create(() =>
                        {
                            // Reads CurrentConnectedDevice when the command runs, not when the row
                            // was built.
                            _store.Dispatch(new ShowResetModal(CurrentConnectedDevice.ThingName, CurrentConnectedDevice.ProductType?.ModelType ?? DEFAULT_MODEL_TYPE, uc, isUsageLiquid));
                        })
                    };
                }).ToList();
        }

        /// <summary>
        /// Matches rows by their localized label, the same consumable_{name} string used when
        /// building them. A consumable with no existing row is skipped, not added. Only percentage,
        /// text, color and description are refreshed; the image, label and products stay as first
        /// built.
        /// </summary>
        private void UpdateConsumableList(IList<UsageConsumableItem> usageConsumableList, ModelType modelType)
        {
            foreach(var uc in usageConsumableList)
            {
                var usageKey = uc.Name;

                // With FirstOrDefault, two consumables whose labels resolve to the same text would
                // both update the first matching row.
                var consumableUsageViewModel = ConsumableUsageList.FirstOrDefault(cu => cu.TypeLabelText == _stringProvider.GetString($"consumable_{usageKey}"));
                
                if (consumableUsageViewModel != null)
                {
                    var usage = new DeviceUsage
                    {
                        Current = Convert.ToDecimal(uc.Current),
                        Maximum = Convert.ToDecimal(uc.Maximum),
                        Percent = Convert.ToDecimal(uc.Percent),
                        Units = uc.Units
                    };

                    var isUsageLiquid = usage.Units == "ounces";
                    
                    var usageDefinition = new ConsumableUsageDefinition
                    {
                        ColorRanges = ConsumableUsageDefinition.UsageColorRanges,
                        StatusModifierRanges = ConsumableUsageDefinition.UsageStatusModifierRanges,
                        ShowAbsoluteValue = isUsageLiquid
                    };
                    
                    usageDefinition.GetPercentageAndTextAndColor(usage, _stringProvider, _userService.UnitsOfMeasure, out var percentage, out var text, out var color);
                
                    var categoryDescription = modelType.GetDescription();
                    var multisurfaceMaintenanceContentType = UsageDefinitionEx.GetPercentageStatusModifier(usageDefinition, percentage);

                    var consumableLocalizationKey = $"_{usageKey}_status_{multisurfaceMaintenanceContentType}";
                    
                    var typeDescription = _stringProvider.GetStringOrEmpty($"{categoryDescription}{consumableLocalizationKey}");
                    // Same fallback to the Air320 text as in InitializeConsumableList.
                    typeDescription = !string.IsNullOrEmpty(typeDescription) ? typeDescription : _stringProvider.GetString($"{ModelType.Air320.GetDescription()}{consumableLocalizationKey}");
                    
                    consumableUsageViewModel.Percentage = Convert.ToSingle(percentage / 100);
                    consumableUsageViewModel.PercentageText = text;
                    consumableUsageViewModel.PercentageTextColor = color;
                    consumableUsageViewModel.TypeDescription = typeDescription;
                }
            }
        }

        /// <summary>
        /// A null or empty URL is ignored entirely and tracks no analytics event. Otherwise the
        /// event is tracked before the view is asked to navigate, and nothing navigates if no
        /// handler is attached.
        /// </summary>
        private void OpenUrl(string url, string analyticsToken)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _analyticsService.TrackEvent(AnalyticsConstants.MultisurfaceMaintenancePage.PageName, analyticsToken);
                StructuredLogger.Debug($"Open URL {url}");
                NavigateToUrl?.Invoke(url);
            }
        }
    }
}
