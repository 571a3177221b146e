/*
 * Backs the maintenance screen for one robot, identified by the thing name passed to the
 * constructor. It exposes battery and maintenance images, support videos, user guides, consumable
 * usage cards, filter life figures and replenishment options as bindable ReactiveUI properties.
 * Device updates from IThingsService set CurrentConnectedDevice, Sku and ModelType. The device's
 * model number is then matched against a product details dictionary loaded at construction, and
 * the match drives the video, guide and replenishment setup. The exposed observables do their work
 * in Do or CombineLatest callbacks, so their properties change only while something is subscribed.
 * Filter-life and Dash Replenishment properties are built inside WhenActivated, and user actions
 * mostly dispatch actions to the app store.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.Persistence;
using Obroria.Redux.Actions.ProductControl.Consumables;
using Obroria.Redux.Actions.ProductControl.Robot;
using Xamarin.Forms;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Data;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Status;
using Obroria.Ui.Models;
using Obroria.Ui.Support;
using Obroria.Utils;
using ReactiveUI;
using Unit = System.Reactive.Unit;

namespace Obroria.ViewModels
{

    /// <summary>
    /// Activated by its view through IActivatableViewModel. The helpers created in WhenActivated
    /// are disposed together when the view deactivates and are recreated on the next activation.
    /// </summary>
    public class ProductControlMaintenanceViewModel : ReactiveObject, IActivatableViewModel
    {
        /// <summary>
        /// 60 × 60 × 1000. Converts between the hour-based max life and the millisecond figures
        /// used for remaining life and progress.
        /// </summary>
        private const long MillisecondsInAnHour = 3600000L;
        public delegate void OnNavigateToUrl(string url);
        
        /// <summary>
        /// Raised only by OpenUrl with a non-empty URL. With no handler attached, the URL is
        /// dropped after its analytics event and log line.
        /// </summary>
        public event OnNavigateToUrl? NavigateToUrl;

        /// <summary>
        /// Key looked up in the product details criteria to read the filter's maximum life in
        /// hours. When the lookup yields nothing, DefaultMaxLifeHours is used instead.
        /// </summary>
        public static string ConsumableMaxLifeHoursKey = "filterSessionTimeMax";
        private string _videoPlayerHtml;
        private string _videoPlayerScript;
        private string _userRegion;
        /// <summary>
        /// The learn-more and management URLs are set by ConfigureReplenishment only when both
        /// exist, and are read by the two pop-out commands.
        /// </summary>
        private string _autoReplenishLearnMoreUrl;
        private string _autoReplenishManagementUrl;
        /// <summary>
        /// Gates AutoReplenishmentManagePopOutCommand. It is true only for an enrolled user, so the
        /// management link stays inert otherwise.
        /// </summary>
        private bool _isAutoReplenishmentManagementEnabled;
        private readonly IAppStore _store;
        private readonly IThingsService _thingsService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IReplenishableThingRepository _replenishableThingRepository;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly IUserService _userService;
        private readonly IProductService _productService;

        //Bounding view with models
        private ModelType? _modelType;
        public ModelType? ModelType
        {
            get => _modelType;
            set => this.RaiseAndSetIfChanged(ref _modelType, value);
        }
        private string _sku = string.Empty;
        public string Sku
        {
            get => _sku;
            set => this.RaiseAndSetIfChanged(ref _sku, value);
        }
        /// <summary>
        /// Device stream for ThingName. Subscribing to it runs the block that refreshes every
        /// device-derived property.
        /// </summary>
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; }
        public IObservable<Unit> ProductDetailsObservable { get; set; }
        public ReactiveCommand<Unit, Unit> ShowFilterInfoModalCommand;
        public IObservable<Unit> ConsumableObservable { get; }
        public ReactiveCommand<Unit, Unit> ResetFilterLifeCommand;
        public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand;
        public ReactiveCommand<VideoCardContent, Unit> OpenVideoPlayerCommand;
        public ReactiveCommand<Unit, Unit> SetUpDashReplenishmentCommand;
        public ReactiveCommand<Unit, Unit> ManageDashReplenishmentCommand;
        public ReactiveCommand<Unit, Unit> AutoReplenishmentLearnMorePopOutCommand;
        public ReactiveCommand<Unit, Unit> AutoReplenishmentManagePopOutCommand;
        /// <summary>
        /// Progress, LifeHoursLeft and MaxLifeHours read helpers that are created inside
        /// WhenActivated, so reading them before the first activation dereferences a null helper.
        /// </summary>
        private ObservableAsPropertyHelper<double> _progress;
        public double Progress => _progress.Value;

        private ObservableAsPropertyHelper<int> _lifeHoursLeft;
        public int LifeHoursLeft => _lifeHoursLeft.Value;

        /// <summary>
        /// Fallback when product details give no max life, including when the Sku has no entry. For
        /// example, 180 hours is 648,000,000 milliseconds.
        /// </summary>
        public const int DefaultMaxLifeHours = 180;
        private ObservableAsPropertyHelper<int> _maxLifeHours;
        public int MaxLifeHours => _maxLifeHours.Value;

        private bool _viewAppearing;
        public const string ConsumableType = "filter";
        public bool ViewAppearing
        {
            get => _viewAppearing;
            set {
                // Every assignment sets ShouldAnimate, even one that leaves ViewAppearing
                // unchanged; each consumable card observes ShouldAnimate through WhenAnyValue.
                ShouldAnimate = true;
                this.RaiseAndSetIfChanged(ref _viewAppearing, value);
            }
        }
        private ConnectedDevice _currentConnectedDevice;
        /// <summary>
        /// The view answers whether to reset. The observable it receives reports true while the
        /// device update runs and false once it ends.
        /// </summary>
        public Interaction<IObservable<bool>, bool> ResetFilterLifeInteraction = new Interaction<IObservable<bool>, bool>();

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }
        private List<ProductDetailsVideo> _videos;
        private List<SupportProductSelectedUserGuideViewModel> _userGuides;
        private bool _supportVideosAreVisible;
        private bool _userGuidesAreVisible;
        private ImageSource _robotBatteryIcon;
        private ImageSource _robotMaintenanceImage;
        private string _thingName;
        private ReplenishableThing _replenishableThing;
        private Dictionary<string, ProductDetails> _productDetailsDictionary;
        private bool _isDrsEnabled;
        private bool _isRobotFilterStatusVisible;
        private bool _isReplenishmentEnabled = false;
        private bool _isAutoReplenishmentEnrollmentVisible = false;
        /// <summary>
        /// The starting opacity matches the disabled state that ConfigureReplenishment uses for a
        /// user who is not enrolled.
        /// </summary>
        private double _autoReplenishmentManagementOpacity = 0.4;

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

        public bool SupportVideosAreVisible
        {
            get => _supportVideosAreVisible;
            set => this.RaiseAndSetIfChanged(ref _supportVideosAreVisible, value);
        }

        public bool UserGuidesAreVisible
        {
            get => _userGuidesAreVisible;
            set => this.RaiseAndSetIfChanged(ref _userGuidesAreVisible, value);
        }

        public ImageSource RobotBatteryIcon
        {
            get => _robotBatteryIcon;
            set => this.RaiseAndSetIfChanged(ref _robotBatteryIcon, value);
        }

        public ImageSource RobotMaintenanceImage
        {
            get => _robotMaintenanceImage;
            set => this.RaiseAndSetIfChanged(ref _robotMaintenanceImage, value);
        }

        public string ThingName
        {
            get => _thingName;
            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }

        public ReplenishableThing ReplenishableThing {
            get => _replenishableThing;
            set => this.RaiseAndSetIfChanged(ref _replenishableThing, value);
        }

        public Dictionary<string, ProductDetails> ProductDetailsDictionary {
            get => _productDetailsDictionary;
            set => this.RaiseAndSetIfChanged(ref _productDetailsDictionary, value);
        }

        public bool IsDrsEnabled {
            get => _isDrsEnabled;
            set => this.RaiseAndSetIfChanged(ref _isDrsEnabled, value);
        }


        public bool IsRobotFilterStatusVisible
        {
            get => _isRobotFilterStatusVisible;
            set => this.RaiseAndSetIfChanged(ref _isRobotFilterStatusVisible, value);
        }

        public bool IsReplenishmentEnabled {
            get => _isReplenishmentEnabled;
            set => this.RaiseAndSetIfChanged(ref _isReplenishmentEnabled, value);
        }

        public bool IsAutoReplenishmentEnrollmentVisible {
            get => _isAutoReplenishmentEnrollmentVisible;
            set => this.RaiseAndSetIfChanged(ref _isAutoReplenishmentEnrollmentVisible, value);
        }

        public double AutoReplenishmentManagementOpacity {
            get => _autoReplenishmentManagementOpacity;
            set => this.RaiseAndSetIfChanged(ref _autoReplenishmentManagementOpacity, value);
        }


        private List<RobotConsumableUsageViewModel> _consumableUsageList;
        private bool _shouldAnimate;
        private ObservableAsPropertyHelper<bool> _isRegisteredForDashReplenishment;
        private ObservableAsPropertyHelper<bool> _isDashReplenishmentActive;

        public List<RobotConsumableUsageViewModel> ConsumableUsageList
        {
            get => _consumableUsageList;
            set => this.RaiseAndSetIfChanged(ref _consumableUsageList, value);
        }

        public bool ShouldAnimate
        {
            get => _shouldAnimate;
            set => this.RaiseAndSetIfChanged(ref _shouldAnimate, value);
        }

        /// <summary>
        /// Both Dash properties come from ReplenishableThing through a chained WhenAnyValue, so
        /// they keep their defaults until the thing has loaded.
        /// </summary>
        public bool IsRegisteredForDashReplenishment => _isRegisteredForDashReplenishment.Value;

        public bool IsDashReplenishmentActive => _isDashReplenishmentActive.Value;

        private readonly ViewModelActivator _activator = new ViewModelActivator();

        ViewModelActivator IActivatableViewModel.Activator => _activator;

        public ProductControlMaintenanceViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IEmbeddedResourceService embeddedResourceService,
            IImageFileForModelNumber imageFileForModelNumber,
            IReplenishableThingRepository replenishableThingRepository,
            IDeviceUpdater deviceUpdater,
            IProductService productService,
            IThingsService thingsService,
            IStringProvider stringProvider,
            IFeatureStatusService featureStatusService,
            IUserService userService,
            string thingName)
        {
            _store = store;
            _thingsService = thingsService;

            // The iOS video player needs the embedded HTML page and script. They are read on a
            // background task so construction does not wait, and OpenVideoPlayerCommand copies
            // them into the video content on iOS.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Task.Factory.StartNew(() =>
                {
                    _videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                    _videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
                });
            }
            _analyticsService = analyticsService;
            _replenishableThingRepository = replenishableThingRepository;
            _featureStatusService = featureStatusService;
            _userService = userService;
            _productService = productService;
            ThingName = thingName;

            // Local async void, so the constructor does not wait for it and any exception is
            // caught here. Both loads share one try: if the product details call throws,
            // ReplenishableThing is not loaded either. Successful assignments feed the
            // WhenAnyValue streams below.
            async void GetProductDetails()
            {
                try
                {
                    ProductDetailsDictionary = await productService.GetProductDetails(false);
                    ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(thingName);
                }
                catch (Exception ex)
                {
                    StructuredLogging.StructuredLogger.Debug($"Loading product details failed: {ex.Message}");
                }
            }
            GetProductDetails();

            CurrentDeviceObservable = _thingsService
                .ThingObservable(ThingName)
                .Do(device =>
                {
                    // A null device becomes an empty ConnectedDevice so the battery image and Sku
                    // can still be read. ModelType and colour read the original value, so they
                    // fall back to IconPet and Unspecified.
                    CurrentConnectedDevice = device ?? new ConnectedDevice();
                    RobotBatteryIcon = ConnectedDevice.GetBatteryStateImage(CurrentConnectedDevice.IsCharging, CurrentConnectedDevice.BatteryStatus, true);
                    Sku = CurrentConnectedDevice?.ModelNumber ?? string.Empty;
                    ModelType = device?.ProductType?.ModelType ?? Obroria.RobotCore.Content.Models.ModelType.IconPet;
                    var modelColor = device?.ProductType?.ModelColor ?? ModelColor.Unspecified;
                    // Filter status is hidden only for SpinWave models.
                    IsRobotFilterStatusVisible = ModelType != Obroria.RobotCore.Content.Models.ModelType.SpinWave;
                    var baseModelNumber = device?.ProductType?.BaseModelNumber;
                    // Dash Replenishment availability is a feature flag keyed by base model
                    // number, which is null when the device has no product type.
                    IsDrsEnabled = featureStatusService.GetStatus("DashReplenishment", baseModelNumber);
                    RobotMaintenanceImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.Maintenance, ModelType.Value, modelColor));
                });

            // Despite its name, this is the stream of the current ConnectedDevice. It feeds the
            // dictionary match below and ConsumableObservable.
            var productDetails = this.WhenAnyValue(vm => vm.CurrentConnectedDevice)
                                     .Compact()
                                     .ObserveOn(RxApp.MainThreadScheduler);

            // Empty dictionaries are ignored, so a match is attempted only once product details
            // with entries have loaded.
            var mappedProductDetails = this.WhenAnyValue(vm => vm.ProductDetailsDictionary)
                                           .Compact()
                                           .Where(d => d.Any())
                                           .ObserveOn(RxApp.MainThreadScheduler);


            // Emits whenever either the device or the dictionary changes, once both have emitted
            // at least once. A model number with no entry leaves productDetailsResult at null.
            var connectedDevice = productDetails.CombineLatest(mappedProductDetails,
                                                                (device, productDetailsDictionary) =>
                                                                {
                                                                    productDetailsDictionary.TryGetValue(device.ModelNumber, out ProductDetails productDetailsResult);
                                                                    return productDetailsResult;
                                                                })
                                                .Compact()
                                                .ObserveOn(RxApp.MainThreadScheduler);

            // Setup runs in Do, so it happens only while ProductDetailsObservable is subscribed
            // and repeats for each subscriber. ConfigureReplenishment is started here without
            // being awaited.
            ProductDetailsObservable = connectedDevice.Do(productDetails =>
            {
                if (productDetails!= null)
                {
                    SetSupportVideos(productDetails);
                    SetUserGuides(productDetails);
                    ConfigureReplenishment(productDetails);
                }
            }).ToUnit();

            // Rebuilds the consumable cards whenever usage, the device or the matched product
            // details change, once each of the three has emitted. The lambda's device argument
            // comes from productDetails, and its productDetails argument comes from
            // connectedDevice.
            ConsumableObservable = _thingsService.ConsumableUsageObservable(thingName)
                .ObserveOn(RxApp.MainThreadScheduler)
                .CombineLatest(productDetails,
                               connectedDevice,
                               (thingUsage, device, productDetails) =>
                               {
                                   ConsumableUsageList = GetConsumableUsageList(thingUsage, device, productDetails, stringProvider);
                                   return Unit.Default;
                               });

            this.WhenActivated(disposable =>
            {
                // A chained WhenAnyValue emits nothing while ReplenishableThing is null, so these
                // properties hold false until the repository load started in the constructor
                // completes.
                _isRegisteredForDashReplenishment = this.WhenAnyValue(vm => vm.ReplenishableThing.IsRegisteredForDashReplenishment)
                                                        .ObserveOn(RxApp.MainThreadScheduler)
                                                        .ToProperty(this, vm => vm.IsRegisteredForDashReplenishment)
                                                        .DisposeWith(disposable);


                // Active means the thing carries a non-empty DrsToken; null and empty both count
                // as inactive.
                _isDashReplenishmentActive = this.WhenAnyValue(vm => vm.ReplenishableThing.DrsToken)
                                                 .Select(token => !string.IsNullOrEmpty(token))
                                                 .ObserveOn(RxApp.MainThreadScheduler)
                                                 .ToProperty(this, vm => vm.IsDashReplenishmentActive)
                                                 .DisposeWith(disposable);
                
                // Emits 0.0 at once and then 0.0 for each device emission. Because
                // CurrentDeviceObservable sits inside it, the filter-life properties below
                // subscribe to the device stream on activation. That runs its Do block and sets
                // CurrentConnectedDevice.
                var usedMilliseconds = Observable
                    .Concat(
                        Observable.Return(0.0),
                        CurrentDeviceObservable.Select(device => 0.0));

                // WhenAnyValue emits the value current at subscription and later assignments. Only
                // a ProductDetailsDictionary that contains the current Sku produces details here.
                // The lambda reads the fields, not its arguments.
                var consumablesDetailsObservable =
                    this.WhenAnyValue(vm => vm.Sku)
                        .CombineLatest(this.WhenAnyValue(vm => vm.ProductDetailsDictionary)
                                .Where(dict => ProductDetailsDictionary?.ContainsKey(Sku) == true),
                            (sku, productDetailsDictionary) =>
                            {
                                // If Sku later changes to a key the dictionary lacks, the combine
                                // still fires with the last accepted dictionary. GetValueOrDefault
                                // then returns null, and the select below yields
                                // DefaultMaxLifeHours.
                                return ProductDetailsDictionary.GetValueOrDefault(Sku);
                            });

                // Missing details, criteria, hours map or key all collapse to DefaultMaxLifeHours
                // through the null-conditional chain.
                var maxLifeHoursObservable = consumablesDetailsObservable
                    .Select(details => (int)(details?.Criteria?.ConsumableMaxLifeHours?.GetValueOrDefault(ConsumableMaxLifeHoursKey) ?? DefaultMaxLifeHours))
                    .ObserveOn(RxApp.MainThreadScheduler);
                // Starts at 0 until the first details arrive.
                _maxLifeHours = maxLifeHoursObservable.ToProperty(this, vm => vm.MaxLifeHours, 0).DisposeWith(disposable);

                // Hours to milliseconds as a long; 180 hours gives 648,000,000.
                var totalMilliseconds =
                    maxLifeHoursObservable
                        .Select(h => h * MillisecondsInAnHour);

                _lifeHoursLeft =
                    totalMilliseconds
                        .CombineLatest(usedMilliseconds, (limitMilliseconds, usedMilliseconds) =>
                        {
                            // With 648,000,000 total and 0 used, 648,000,000 / 3,600,000 gives
                            // 180. Convert.ToInt32 rounds ties to even, so 178.5 hours would give
                            // 178.
                            var remainingTimeMillisecondDouble = limitMilliseconds - usedMilliseconds;
                            // Convert to int so we round the remaining hours. E.g. 179.6 hours left would be 180
                            return Convert.ToInt32(remainingTimeMillisecondDouble / MillisecondsInAnHour);
                        })
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .ToProperty(this, vm => vm.LifeHoursLeft, 0).DisposeWith(disposable);

                // Fraction of life remaining, from 1 when unused towards 0 as used approaches the
                // limit. With 648,000,000 total and 0 used, (648,000,000 − 0) / 648,000,000 gives
                // 1.0.
                _progress =
                    usedMilliseconds
                        .CombineLatest(totalMilliseconds, (usedMilliseconds, limitMilliseconds) =>
                        {
                            return (limitMilliseconds - usedMilliseconds) / limitMilliseconds;
                        })
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .ToProperty(this, vm => vm.Progress).DisposeWith(disposable);
            });

            // The same command instance is handed to each guide card built in SetUserGuides. The
            // store receives the chosen guide's URL.
            SelectUserGuideCommand = ReactiveCommand.Create<SupportProductSelectedUserGuideViewModel>(
                selected => { _store.Dispatch(new Redux.Actions.SupportProductSelectedPage.UserGuideSelected(selected.UserGuideUrl)); });

            // Only absolute URIs are played, and anything else shows the broken-link alert. On iOS
            // the video loads inside the card with the embedded player page and script. Other
            // platforms dispatch OpenVideo with the URL.
            OpenVideoPlayerCommand = ReactiveCommand.Create<VideoCardContent>(
                content =>
                {
                    if (!Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out _))
                    {
                        var title = stringProvider.GetString("video_link_broken_error_title");
                        var message = stringProvider.GetString("video_link_broken_error_message");
                        _store.Dispatch(new Redux.Actions.ErrorAlerts.ShowErrorAlert(title, message, "icon_warning_critical"));
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        content.WebViewHtml = _videoPlayerHtml;
                        content.WebViewJavascript = _videoPlayerScript;
                        content.LoadVideo();
                    }
                    else
                    {
                        _store.Dispatch(new Redux.Actions.LandingPage.OpenVideo(content.VideoUrl));
                    }
                });

            // Asks the view through ResetFilterLifeInteraction and stops if it answers false.
            // After confirmation it pushes true, sends the reset to the device, and pushes false
            // in finally so the view sees the end even on failure. Analytics are tracked only
            // after a successful update. The command can execute only while CurrentConnectedDevice
            // is non-null.
            ResetFilterLifeCommand = ReactiveCommand.CreateFromTask(
                async () =>
                {
                    using (var subjectResponse = new Subject<bool>())
                    {
                        var shouldReset = await ResetFilterLifeInteraction.Handle(subjectResponse);

                        if (!shouldReset)
                        {
                            return;
                        }

                        // Reset payload naming the filter consumable type.
                        var resetUpdate = new ThingUpdate<ResetValue<string[]>>(new ResetValue<string[]>(new[] { ConsumableType }));
                        subjectResponse.OnNext(true);
                        try
                        {
                            await deviceUpdater.UpdateDevice(CurrentConnectedDevice.ThingName, resetUpdate);
                        }
                        finally
                        {
                            subjectResponse.OnNext(false);
                        }

                        _analyticsService.TrackEvent(AnalyticsConstants.ProductControlPage.ProductControlMaintenanceView, AnalyticsConstants.ProductControlPage.ResetFilterCommand);
                    }
                }, this.WhenAnyValue(vm => vm.CurrentConnectedDevice).Select(d => d != null));

            // ModelType.Value requires ModelType to be set, which the device stream does on its
            // first emission.
            ShowFilterInfoModalCommand = ReactiveCommand.Create(() => { _store.Dispatch(new Redux.Actions.ProductControl.ShowFilterModal(ModelType.Value)); });

            // Both Dash commands pass only the thing name; the store handles setup and management.
            SetUpDashReplenishmentCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new Redux.Actions.ManageDurablePage.SetUpDashReplenishmentSelected(ThingName));
            });

            ManageDashReplenishmentCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new Redux.Actions.ManageDurablePage.ManageDashReplenishmentSelected(ThingName));
            });
            
            // Opens the call-to-action URL saved by ConfigureReplenishment; OpenUrl ignores it
            // while it is still unset.
            AutoReplenishmentLearnMorePopOutCommand = ReactiveCommand.Create(() =>
            {
                OpenUrl(_autoReplenishLearnMoreUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentLearnMoreSelected);
            });

            AutoReplenishmentManagePopOutCommand = ReactiveCommand.Create(() =>
            {
                // Does nothing unless the user is enrolled, as recorded by ConfigureReplenishment.
                if (_isAutoReplenishmentManagementEnabled)
                {
                    OpenUrl(_autoReplenishManagementUrl,
                            AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentManagementSelected);
                }
            });
        }

        /// <summary>
        /// Shows the videos section only when the details list at least one video. Otherwise it
        /// hides the section and binds an empty list rather than null.
        /// </summary>
        private void SetSupportVideos(ProductDetails productDetails)
        {
            if (productDetails!= null && productDetails.Videos.Any())
            {
                SupportVideosAreVisible = true;
                Videos = productDetails.Videos;
            }
            else
            {
                SupportVideosAreVisible = false;
                Videos = new List<ProductDetailsVideo>();
            }
        }

        /// <summary>
        /// Wraps each guide in a card view model with the PDF icon, its URL and title, and the
        /// shared select command. No guides hides the section and binds an empty list.
        /// </summary>
        private void SetUserGuides(ProductDetails productDetails)
        {
            if (productDetails != null && productDetails.UserGuides.Any())
            {
                UserGuidesAreVisible = true;
                UserGuides = productDetails.UserGuides
                    .Select(userGuide => new SupportProductSelectedUserGuideViewModel
                    {
                        ImageSource = ImageSource.FromFile("icon_pdf"),
                        UserGuideUrl = userGuide.Url,
                        Name = userGuide.Title,
                        SelectUserGuideCommand = SelectUserGuideCommand
                    })
                    .ToList();
            }
            else
            {
                UserGuidesAreVisible = false;
                UserGuides = new List<SupportProductSelectedUserGuideViewModel>();
            }
        }

        /// <summary>
        /// Decides which auto-replenishment controls show. The region is fetched once and cached,
        /// though a null result is fetched again next time. Both URLs must be non-empty: the
        /// call-to-action from product details and the locally stored management URL. Otherwise the
        /// enrollment and management state is left unchanged.
        /// </summary>
        private async Task ConfigureReplenishment(ProductDetails productDetails)
        {
            _userRegion ??= await _userService.GetUserRegion();
            // Replenishment must be enabled for this base model and region before any URL is
            // considered.
            IsReplenishmentEnabled = _featureStatusService.GetStatus("ReplenishmentEnabled",
                                                                    CurrentConnectedDevice.BaseModelNumber,
                                                                    _userRegion);
            
            if (IsReplenishmentEnabled)
            {
                //AutoReplenishmentEnabled enabled if calltoActionUrl present
                var calltoActionUrl = productDetails?.ObroriaAutoReplenishment?.CallToActionUrl;
                //AutoReplenishmentManagementEnabled enabled if autoReplenishmentManagementUrl present
                var autoReplenishmentManagementUrl =
                    _productService.GetObroriaLocallyStoredUrl(_userRegion,
                                                               UrlType.AutoReplenishmentManagementUrl,
                                                               CurrentConnectedDevice.BaseModelNumber);

                if (!string.IsNullOrEmpty(autoReplenishmentManagementUrl) && !string.IsNullOrEmpty(calltoActionUrl))
                {
                    _autoReplenishLearnMoreUrl = calltoActionUrl;
                    _autoReplenishManagementUrl = autoReplenishmentManagementUrl;

                    // A null user leaves the controls as they were.
                    var userData = await _userService.UserData();
                    // (ObroriaAutoReplenishmentEnrolled) true -> enrolled, false -> Not enrolled
                    if (userData != null)
                    {
                        // Enrolled users get the enrollment prompt hidden and full opacity. Others
                        // get the prompt shown and management at 0.4 opacity, which its command
                        // ignores.
                        if (userData.ObroriaAutoReplenishmentEnrolled)
                        {
                            //Make management visible and interactable 
                            IsAutoReplenishmentEnrollmentVisible = false;
                            _isAutoReplenishmentManagementEnabled = true;
                            AutoReplenishmentManagementOpacity = 1;
                        }
                        else
                        {
                            //Keep management visible but disabled
                            IsAutoReplenishmentEnrollmentVisible = true;
                            _isAutoReplenishmentManagementEnabled = false;
                            AutoReplenishmentManagementOpacity = 0.4;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Null or empty URLs are ignored. Otherwise the event is tracked under the maintenance
        /// page, logged, and handed to any NavigateToUrl handler.
        /// </summary>
        private void OpenUrl(string url, string analyticsToken)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _analyticsService.TrackEvent(AnalyticsConstants.MultisurfaceMaintenancePage.PageName,analyticsToken); 
                StructuredLogging.StructuredLogger.Debug($"Open URL {url}");
                NavigateToUrl?.Invoke(url);
            }
        }

        /// <summary>
        /// Builds one card per consumable, ordered by ascending Percent and then by name.
        /// </summary>
        private List<RobotConsumableUsageViewModel> GetConsumableUsageList(UsageForConsumable thingUsage, ConnectedDevice device, ProductDetails productDetails, IStringProvider stringProvider)
        {
            // Model type falls back to SpinWave when the device has no product type.
            var deviceModelType = device.ProductType?.ModelType ?? Obroria.RobotCore.Content.Models.ModelType.SpinWave;

            var listOfConsumablesToDisplay = thingUsage.UsageConsumableList
                .OrderBy(c => c.Percent)
                .ThenBy(c => c.Name)
                .ToList();
            List<RobotConsumableUsageViewModel> mappedConsumableList = listOfConsumablesToDisplay.Select(consumable =>
            {
                var usageKey = consumable.Name;
                // Consumables measured in ounces are shown as an absolute amount instead of a
                // percentage.
                bool isUsageLiquid = consumable.Units == "ounces";
                var consumableUsageDefinition = new ConsumableUsageDefinition
                {
                    ColorRanges = ConsumableUsageDefinition.UsageColorRanges,
                    StatusModifierRanges = ConsumableUsageDefinition.UsageStatusModifierRanges,
                    ShowAbsoluteValue = isUsageLiquid
                };
                // Fills the percentage, its text and its colour from the shared colour and status
                // ranges and the user's units of measure.
                ConsumableUsageDefinitionEx.GetPercentageAndTextAndColor(consumableUsageDefinition, consumable,
                    stringProvider, _userService.UnitsOfMeasure, out decimal percentage, out string percentageText,
                    out Color percentageTextColor);

                // Purchase options come from product details by usage key. Missing details or a
                // missing entry give an empty collection below.
                var consumables = productDetails?.Consumables?
                    .GetValueCaseInsensitiveOrDefault(usageKey)?
                    .Compact()
                    .Where(item => item.CosumableProductEcommerce != null)
                    .Select(item => item.CosumableProductEcommerce)
                    .ToList();
                
                // Resource names combine the model description and the usage key. The image is
                // illustration_{model}_{key}, and the description is
                // {model}_{key}_status_{modifier}, with the modifier chosen from the percentage.
                var deviceModelName = deviceModelType.GetDescription();
                // Each card observes ShouldAnimate on the main thread. Percentage is scaled from
                // 0–100 to 0–1, so 45 becomes 0.45.
                var consumableUsageViewState = new RobotConsumableUsageViewModel(this.WhenAnyValue(vm => vm.ShouldAnimate).ObserveOn(RxApp.MainThreadScheduler))
                {
                    ImageSource = $"illustration_{deviceModelName}_{usageKey}",
                    Percentage = Convert.ToSingle(percentage / 100),
                    PercentageText = percentageText,
                    PercentageTextColor = percentageTextColor,
                    TypeLabelText = stringProvider.GetString($"consumable_{usageKey}"),
                    AutomationId = usageKey.ToUpper(),
                    TypeDescription = stringProvider.GetString($"{deviceModelName}_{usageKey}_status_{consumableUsageDefinition.GetPercentageStatusModifier(percentage)}"),
                    Consumables = new ObservableCollection<ConsumableProductEcommerce>(consumables ?? new List<ConsumableProductEcommerce>()),
                    ConsumableLabelHeaderText = stringProvider.GetString($"consumable_{usageKey}_label"),
                    InformationCommand = ReactiveCommand.Create(() =>
                    {
                        // Uses the model type and usage key captured when the card was built.
                        _store.Dispatch(new ShowConsumableInformationModal(deviceModelType, usageKey));
                    }),
                    ResetUsageCommand = ReactiveCommand.Create(() =>
                    {
                        // Reads CurrentConnectedDevice when tapped, not when the card was built,
                        // and falls back to the model type captured at build time.
                        _store.Dispatch(new ShowResetModal(CurrentConnectedDevice.ThingName, CurrentConnectedDevice.ProductType?.ModelType ?? deviceModelType, consumable, isUsageLiquid));
                    })
                };

                return consumableUsageViewState;
            })
                .ToList();
            return mappedConsumableList;
        }

    }
}
