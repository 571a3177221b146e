/*
 * Backs the landing screen, which shows the user's connected devices as cards and gives the view
 * observables for loading, notifications, network state and the empty state. The constructor only
 * stores dependencies. Initialize must run before the view binds, because it creates every
 * observable and command, and their side effects run only while something is subscribed. The
 * public HandleConnectedDevices turns a device list into LandingPageDurableCard items and
 * publishes them on the main thread. RefreshContent is guarded by _refreshingContent and is
 * started by pull-to-refresh, the retry command and network reconnection, while
 * LaunchProductControl uses _productControlLock to ignore taps on cards while it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Obroria.Alexa;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Mqtt;
using Obroria.Notifications;
using Obroria.Redux;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Menu;
using Obroria.Redux.Actions.NotificationCenter;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Hamburger;
using Obroria.Ui.Modals;
using Obroria.Ui.Pairing;
using Obroria.Utils;
using ReactiveUI;
using Splat;
using Xamarin.Forms;

namespace Obroria.Ui.Landing
{
    /// <summary>
    /// Derives from ReactiveObject, so properties that go through RaiseAndSetIfChanged raise change
    /// notifications for bindings.
    /// </summary>
    public class LandingViewModel : ReactiveObject
    {
        /// <summary>
        /// Raised by OpenShopConnectedDevicesUrl with the shop link; a subscriber does the
        /// navigating, and nothing opens if no handler is attached.
        /// </summary>
        public delegate void OnNavigateToUrl(string url);
        public event OnNavigateToUrl NavigateToUrl;
        
        /// <summary>
        /// These commands are null until Initialize has run.
        /// </summary>
        public ReactiveCommand<Unit, Unit> GetStartedPairingCommand;
        public ReactiveCommand<Unit, Unit> NotificationCenterCommand;
        public ReactiveCommand<Unit, Unit> UserRefreshedCommand;
        public ReactiveCommand<Unit, Unit> ShopPopOutCommand;
        public ReactiveCommand<Unit, Unit> ContactUsCommand;
        public ReactiveCommand<Unit, Unit> RetryCommand;

        private readonly IAppStore _store;
        private readonly IStringProvider _stringProvider;
        private readonly INotificationCenterService _notificationCenterService;
        private readonly IThingsService _thingsService;
        private readonly IUserService _userService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductService _productService;
        private readonly IConnectivityService _connectivityService;
        private readonly IDurableWizardService _durableWizardService;
        private readonly IAppReviewService _appReviewService;
        private readonly IImageFileForModelNumber _imageFileForModelNumber;
        private readonly IMqttService _mqttService;
        private readonly IModalPresenter _modalPresenter;
        /// <summary>
        /// True while RefreshContent is running; it is both the re-entrancy guard and the check
        /// that stops a reconnect from starting a second refresh.
        /// </summary>
        private readonly BehaviorSubject<bool> _refreshingContent = new BehaviorSubject<bool>(false);
        /// <summary>
        /// Feeds IsLoadingObservable; it only becomes true when a caller asks for a spinner
        /// (RetryCommand does), so background refreshes do not show loading.
        /// </summary>
        private readonly BehaviorSubject<bool> _refreshingContentDisplaySpinner = new BehaviorSubject<bool>(false);
        public IObservable<bool> IsMainContentVisibleObservable { get; private set; }
        public IObservable<bool> NetworkConnectionChangeObservable { get; private set; }
        public IObservable<bool> DisplayUserExperiencePopupObservable { get; private set; }
        public IObservable<Task> ShowNoDevicesViewObservable { get; private set; }

        private bool _hasDevices = false;
        public bool HasDevices {
            get => _hasDevices;
            set => this.RaiseAndSetIfChanged(ref _hasDevices, value);
        }

        public IObservable<Dictionary<string, ProductDetails>> ProductDetailsObservable { get; private set; }
        public IObservable<bool> HasNewNotificationsObservable { get; private set; }
        public IObservable<bool> IsLoadingObservable { get; private set; }
        private bool _isNotificationButtonEnabled = true;
        public bool IsNotificationButtonEnabled {
            get => _isNotificationButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _isNotificationButtonEnabled, value);
        }

        /// <summary>
        /// Swapped between the plain and "new" icon by the HasNotifications setter.
        /// </summary>
        private FileImageSource _notificationImage = "icon_notification";
        public FileImageSource NotificationImage {
            get => _notificationImage;
            set => this.RaiseAndSetIfChanged(ref _notificationImage, value);
        }

        /// <summary>
        /// Set from inside the HasNewNotificationsObservable selector, so it only changes while the
        /// view is subscribed to that stream.
        /// </summary>
        private bool _hasNotifications = false;
        public bool HasNotifications {
            get => _hasNotifications;
            set
            {
                this.RaiseAndSetIfChanged(ref _hasNotifications, value);
                // Runs after the change notification, so the icon updates even when the value did
                // not change.
                NotificationImage = (FileImageSource) (value ? "icon_notification_new" : "icon_notification");
            }
        }

        public IObservable<List<ConnectedDevice>> ConnectedDevicesObservable { get; private set; }
        /// <summary>
        /// Replaced wholesale on the main thread; List equality is by reference, so each newly
        /// built list raises a change.
        /// </summary>
        private List<LandingPageDurableCard> _durableCardList = new List<LandingPageDurableCard>();
        public List<LandingPageDurableCard> DurableCardList {
            get => _durableCardList;
            set => this.RaiseAndSetIfChanged(ref _durableCardList, value);
        }

        /// <summary>
        /// True only when a shop URL was found for the user's region.
        /// </summary>
        private bool _showNoDevicesShopLink = false;
        public bool ShowNoDevicesShopLink {
            get => _showNoDevicesShopLink;
            set => this.RaiseAndSetIfChanged(ref _showNoDevicesShopLink, value);
        }
        
        private bool _showNoDevicesContainer = false;
        public bool ShowNoDevicesContainer {
            get => _showNoDevicesContainer;
            set => this.RaiseAndSetIfChanged(ref _showNoDevicesContainer, value);
        }

        /// <summary>
        /// Staging list built in HandleConnectedDevices on whatever thread calls it, then handed to
        /// DurableCardList on the main thread.
        /// </summary>
        private List<LandingPageDurableCard> _cardList = new List<LandingPageDurableCard>();
        
        /// <summary>
        /// Region and shop URL are resolved once and cached; while either is null or empty, the
        /// next empty-list emission tries again.
        /// </summary>
        private string _shopConnectedDevicesUrl = null;
        private string _userRegion = null;

        /// <summary>
        /// The last MQTT state seen by the main-content visibility stream.
        /// </summary>
        private MqttState _mqttConnectionState = MqttState.Connecting;
        /// <summary>
        /// Set when a card is tapped and cleared by EnableProductControl (in Initialize and after
        /// the unrecognized-shadow dialog), so taps are ignored while it is true.
        /// </summary>
        private bool _productControlLock = false;
        /// <summary>
        /// Previous network state, so NetworkConnectionChangeObservable can spot a
        /// disconnected-to-connected transition.
        /// </summary>
        private bool _networkConnected = false;

        public LandingViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IStringProvider stringProvider,
            INotificationCenterService notificationCenterService,
            IConnectivityService  connectivityService,
            IThingsService thingsService,
            IUserService userService,
            IXamarinFormsDevice xamarinFormsDevice,
            IProductService productService,
            IDurableWizardService durableWizardService,
            IAppReviewService appReviewService,
            IImageFileForModelNumber imageFileForModelNumber,
            IMqttService mqttService,
            IModalPresenter modalPresenter)
        {
            _store = store;
            _stringProvider = stringProvider;
            _notificationCenterService = notificationCenterService;
            _thingsService = thingsService;
            _userService = userService;
            _analyticsService = analyticsService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productService = productService;
            _connectivityService = connectivityService;
            _durableWizardService = durableWizardService;
            _appReviewService = appReviewService;
            _imageFileForModelNumber = imageFileForModelNumber;
            _mqttService = mqttService;
            _modalPresenter = modalPresenter;
        }

        /// <summary>
        /// Wires all observables and commands; calling it again rebuilds them and also releases the
        /// product-control lock.
        /// </summary>
        public void Initialize()
        {
            EnableProductControl();
            
            ConnectedDevicesObservable = _thingsService.ThingsListObservable;

            ProductDetailsObservable = _productService.ProductDetails;
            // Observed on the main thread because the selector sets the bound HasNotifications
            // property. CombineLatest emits only after both sources have produced a value, and the
            // badge shows only when there are new notifications and the device is online.
            HasNewNotificationsObservable = _notificationCenterService.NewNotificationsChangedObservable.ObserveOn(RxApp.MainThreadScheduler)
                .CombineLatest(_connectivityService.IsConnectedObservable, (hasNotifications, isConnected) =>
                {
                    HasNotifications = hasNotifications && isConnected;
                    return hasNotifications && isConnected;
                });

            // Each emission is compared with _networkConnected: previous false, now true and no
            // refresh running starts RefreshContent. Because the field starts false, the first
            // connected emission also triggers a refresh.
            NetworkConnectionChangeObservable = _store
                .Observe(Projections.IsNetworkConnected)
                .Do((bool isConnected) =>
                {
                    if (!_networkConnected && isConnected && !_refreshingContent.Value)
                    {
                        RefreshContent();
                    }
                    _networkConnected = isConnected;
                });
                
            DisplayUserExperiencePopupObservable = _store
                .Observe(Projections.IsPositiveExperience)
                .Do(async (bool isPositiveExperience) =>
                {
                    if (isPositiveExperience)
                    {
                        try
                        {
                            await _appReviewService.RequestReview();
                            // Dispatched only after RequestReview completes; if it throws, this
                            // dispatch is skipped and the error is logged and tracked.
                            _store.Dispatch(new UserExperienceReviewRequested(false));
                        }
                        catch (Exception e)
                        {
                            StructuredLogging.StructuredLogger.Fatal($"Fatal exception was thrown and caught when launching app review: {e}");
                            _analyticsService.TrackEvent(AnalyticsConstants.LandingPage.PageName,
                                "Fatal exception was thrown and caught when launching app review: " + e);
                        }
                    }
                });

            // Main content is visible only when the network is up and MQTT has left Connecting;
            // for example, connected plus Connecting gives false.
            IsMainContentVisibleObservable = _store.Observe(Projections.IsNetworkConnected)
                .CombineLatest(_mqttService.MqttConnectionState, (networkConnected, mqttState) =>
                {
                    _mqttConnectionState = mqttState;
                    return networkConnected && mqttState != MqttState.Connecting;
                });
                
            // A null device list gives a null count, and null == 0 is false, so the empty-state
            // container stays hidden until a real list arrives. Each combination yields a Task, so
            // the view must subscribe for the lookups to run.
            ShowNoDevicesViewObservable = ConnectedDevicesObservable.ObserveOn(RxApp.MainThreadScheduler)
                .Select(list => list?.Count)
                .CombineLatest(_connectivityService.IsConnectedObservable, async (count, isConnected) =>
                {
                    // Example: count 0 and connected gives true, which shows the no-devices
                    // container and starts the shop-link lookup.
                    bool result = count == 0 && isConnected;
                    ShowNoDevicesContainer = result;

                    if (ShowNoDevicesContainer)
                    {
                        if (string.IsNullOrEmpty(_userRegion))
                        {
                            // Fetched only when no region is cached yet, so later empty-list
                            // emissions reuse it.
                            _userRegion = await _userService.GetUserRegion();
                        }
                        
                        // ShowNoDevicesContainer is checked again because it may have changed
                        // while the region call was awaited.
                        if (!string.IsNullOrEmpty(_userRegion) && string.IsNullOrEmpty(_shopConnectedDevicesUrl) && ShowNoDevicesContainer)
                        {
                            _shopConnectedDevicesUrl = _productService.GetObroriaLocallyStoredUrl(_userRegion, UrlType.ShopConnectedDevicesUrl);
                        }

                        // The shop link stays hidden when no URL exists for the region.
                        ShowNoDevicesShopLink = !string.IsNullOrEmpty(_shopConnectedDevicesUrl);
                    }
                });

            GetStartedPairingCommand = ReactiveCommand.Create(() => _durableWizardService.GetProductDetails(PairingType.Pairing));

            // LoadingStarted is dispatched before OpenNotificationCenter.
            NotificationCenterCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new LoadingStarted());
                _store.Dispatch(new OpenNotificationCenter());
            });
            
            // Uses the default arguments: the device sync is not awaited and no spinner is shown.
            UserRefreshedCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await RefreshContent();
            });
            // Does nothing until a shop URL has been resolved.
            ShopPopOutCommand = ReactiveCommand.Create(() =>
            {
                if (_shopConnectedDevicesUrl != null) OpenShopConnectedDevicesUrl(_shopConnectedDevicesUrl);
            });

            // Loading is shown when a spinner was requested, MQTT is still connecting, or product
            // details are still null. The subject supplies an initial false at once, but nothing
            // is emitted until the other two sources have each produced a value.
            IsLoadingObservable = _refreshingContentDisplaySpinner.AsObservable()
                .CombineLatest(ProductDetailsObservable, _mqttService.MqttConnectionState,
                    (isRefreshing, productDetails, connectionState) =>
                        (isRefreshing || connectionState == MqttState.Connecting || productDetails == null));

            ContactUsCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new ContactUsSelected());
            });

            // Forces an MQTT reconnect first, then refreshes with the device sync awaited and the
            // spinner shown.
            RetryCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await _mqttService.ForceRefreshMqttConnection();
                await RefreshContent(true, true);
            });
        }

        /// <summary>
        /// Builds a card for each device. A null or empty list sets HasDevices to false and leaves
        /// the card list and no-devices container as they were. Any exception is logged and tracked
        /// instead of rethrown.
        /// </summary>
        public void HandleConnectedDevices(List<ConnectedDevice> devices)
        {
            try
            {
                // Works on a copy so later changes to the caller's list do not affect card
                // building.
                List<ConnectedDevice> robots = devices != null && devices.Any() ? devices.ToList() : new List<ConnectedDevice>();
                HasDevices = robots.Any();

                if (HasDevices)
                {
                    ShowNoDevicesContainer = false;
                    _cardList = robots?.Select((robot) =>
                    {
                        string unknown = _stringProvider.GetString("control_bar_robot_name_empty");
                        // A name like "kitchen" becomes "KITCHEN " with a trailing space; a blank
                        // name falls back to the upper-cased localized placeholder with no space.
                        string robotName = !string.IsNullOrWhiteSpace(robot.Name) ? robot.Name.ToUpper() + " " : unknown.ToUpper();
                        // A device without ProductType falls back to IconPet, Robot and
                        // Unspecified for model, family and colour.
                        ModelType modelType = robot.ProductType?.ModelType ?? ModelType.IconPet;
                        ProductFamily productFamily = robot.ProductType?.ProductFamily ?? ProductFamily.Robot;
                        ModelColor modelColor = robot.ProductType?.ModelColor ?? ModelColor.Unspecified;
                        // The localized product name key is "product_name_" plus the model type's
                        // description.
                        string robotType = _stringProvider.GetString($"product_name_{modelType.GetDescription()}").ToUpper();

                        // Counts as powered on only when the shadow reports exactly "yes"; a
                        // missing state counts as off.
                        var powerOnState = robot.DeviceState?.PoweredOnState == "yes";
                        
                        // Starts as "offline" and is replaced only for connected devices.
                        string connectionStatus  = _stringProvider.GetString("durable_status_offline");
                        string operationStatus = ConnectedDevice.GetOperationStatusTypeStringToken(robot.OperationMode);

                        if (robot.IsConnected)
                        {
                            // Connected air purifiers show power on/off; other connected devices
                            // show their operation-mode status.
                            if (productFamily == ProductFamily.AirPurifier)
                            {
                                operationStatus = powerOnState ? "durable_power_on_label" : "durable_power_off_label";
                                connectionStatus = _stringProvider.GetString(operationStatus);
                            }
                            else
                            {
                                connectionStatus = _stringProvider.GetString(operationStatus);
                            }
                        }
                        
                        connectionStatus = connectionStatus.ToUpper();
                        var extension = "";
                        // A SpinWave2 with its dirt bin present gets "_dry" appended to its image
                        // file name.
                        if (modelType == ModelType.SpinWave2)
                        {
                            if (robot.DirtBinPresent)
                            {
                                extension = "_dry";
                            }
                        }
                        ImageSource fileImageSource = ImageSource.FromFile(_imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.LargeDurableImage, modelType, modelColor) + extension);
                            
                        // A missing base model number falls back to "1".
                        return new LandingPageDurableCard(robotName,
                            robot.ThingName,
                            robotType.ToUpper(),
                            robot.BatteryStatus,
                            robot.IsConnected,
                            robot.HasUnrecognizedShadow,
                            powerOnState,
                            connectionStatus,
                            robot.BaseModelNumber ?? "1",
                            robot.IsCharging,
                            modelType,
                            productFamily,
                            fileImageSource);
                    }).ToList();

                    
                    // The card list is bound by the view, so it is assigned on the main thread.
                    _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                    {
                        DurableCardList = _cardList;
                    });

                    // The notification service gets the raw device list, not the cards.
                    _notificationCenterService.UpdateConnectedDevices(robots);
                }
            }
            catch (Exception e)
            {
                StructuredLogging.StructuredLogger.Fatal($"Fatal exception was thrown and caught: {e}");
                _analyticsService.TrackEvent(AnalyticsConstants.LandingPage.PageName,
                    "Fatal exception was thrown and caught: " + e);
            }
        }

        /// <summary>
        /// Returns at once if a refresh is already running. With waitRefresh, the call awaits the
        /// device sync; otherwise the sync runs on the thread pool without being awaited. The
        /// string and product-detail fetches are started without awaiting.
        /// </summary>
        public async Task RefreshContent(bool waitRefresh = false, bool showSpinner = false)
        {
            if (!_refreshingContent.Value)
            {
                // The flags are posted to the main thread, so their change reaches subscribers
                // there.
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    _refreshingContentDisplaySpinner.OnNext(showSpinner);
                    _refreshingContent.OnNext(true);
                });

                try
                {
                    if (waitRefresh)
                    {
                        await _thingsService.SyncThingsAndSubscribe();
                    }
                    else
                    {
                        Task.Run(() => _thingsService.SyncThingsAndSubscribe());
                    }
                    _stringProvider.FetchLatestStrings();
                    _productService.GetProductDetails(false);
                }
                finally
                {
                    _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                    {
                        _notificationCenterService.Poll();
                        _refreshingContentDisplaySpinner.OnNext(false);
                        _refreshingContent.OnNext(false);
                    });
                }
            }
        }

        /// <summary>
        /// Logs the URL, raises NavigateToUrl, then records the shop-link analytics event.
        /// </summary>
        private void OpenShopConnectedDevicesUrl(string url)
        {
            StructuredLogging.StructuredLogger.Debug($"Open URL {url}");
            NavigateToUrl?.Invoke(url);
            _analyticsService.TrackEvent(AnalyticsConstants.DALRORELLinks.ShopConnectedDevicesLandingItem,
                AnalyticsConstants.DALRORELLinks.DALRORELShopConnectedDevicesUrlLink);
        }
        
        /// <summary>
        /// ItemTapped handler. It ignores items that are not cards and taps while the lock is set,
        /// and closes the side menu when the main page is a RootPage.
        /// </summary>
        public async void LaunchProductControl(object sender, ItemTappedEventArgs args)
        {
            var tappedItem = args.Item;
            if (tappedItem is LandingPageDurableCard item && !_productControlLock)
            {
                _xamarinFormsDevice.BeginInvokeOnMainThread(() => { DisableProductControl();});
                
                if (Application.Current.MainPage is RootPage rootPage)
                {
                    rootPage.IsPresented = false;
                }
            
                // Looks the card up again by thing name so the shadow check uses the latest
                // published card, not the tapped copy.
                var upToDateItem = DurableCardList.FirstOrDefault(c => c.DurableThingName == item.DurableThingName);

                // For an unrecognized shadow, a dialog is shown instead of product control, and
                // the method returns after it closes.
                if (upToDateItem?.DurableHasUnrecognizedShadow ?? false)
                {
                    _analyticsService.TrackEvent(AnalyticsConstants.LandingPage.PageName, AnalyticsConstants.LandingPage.UnrecognizedShadowDialogShown);
                    
                    var modalOptions = new ModalOptions()
                    {
                        ModalKey = nameof(ModalKeys.UnrecognizedShadowError),
                        TitleToken = "unrecognized_shadow_error_title",
                        BodyToken = "unrecognized_shadow_error_body",
                        OptionsTokens = new[] { _stringProvider.GetString("support_contact_us_button"), _stringProvider.GetString("ok_button") },
                        ModalIcon = "icon_warning_white",
                        ShowXToClose = true
                    };
                    
                    // Index 0 is the first option, "contact us"; any other result, including
                    // closing with the X, is tracked as dismissed.
                    var result = await _modalPresenter.PresentMultiOptionModal(modalOptions);
                    
                    // Released after the dialog so another card can be tapped.
                    EnableProductControl();
                    if (result == 0)
                    {
                        _analyticsService.TrackEvent(AnalyticsConstants.LandingPage.PageName, AnalyticsConstants.LandingPage.UnrecognizedShadowDialogContactUsSelected);
                        _store.Dispatch(new NavigateToContactUsPage());
                    }
                    else
                    {
                        _analyticsService.TrackEvent(AnalyticsConstants.LandingPage.PageName, AnalyticsConstants.LandingPage.UnrecognizedShadowDialogClosed);
                    }
                    return;
                }

                // The lock stays set after opening product control until Initialize runs again.
                _store.Dispatch(new OpenProductControl(item.DurableThingName, item.DurableName, item.ModelType, item.BaseModelNumber, item.ProductFamily));
            }
        }

        private void EnableProductControl()
        {
            _productControlLock = false;
        }
        
        private void DisableProductControl()
        {
            _productControlLock = true;
        }
    }
}
