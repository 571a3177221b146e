/*
 * Drives the product control screen for one connected device. Initialize records the device and
 * its model type. Once the view is activated and navigation has completed, ShowView builds a
 * carousel of pages for that model and starts tracking connectivity. Each carousel built here
 * starts with an offline view at index 0. Network, MQTT and foreground state together decide
 * whether that view or a content page is shown, and LastScreenShown remembers which content page
 * to return to. Page changes go through SelectedPageIndex, which tells the outgoing and incoming
 * page view models whether they are appearing, while commands and the spinner talk to the app
 * store through dispatched actions and observed projections.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Obroria.Controls;
using Obroria.Utils;
using Obroria.Views;
using Obroria.Internationalization;
using ReactiveUI;
using System.Reactive;
using SimpleInjector;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Obroria.Mqtt;
using Obroria.Redux;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Ui.Modals;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Repositories;
using Obroria.VeldeNex;
using Obroria.Persistence;
using Obroria.RobotCore;
using Obroria.RobotCore.Absolute.ModelMappers;
using static Obroria.RobotCore.BackgroundManager;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Models;
using System.Reactive.Disposables;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Redux.Actions.ProductControlPage;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.UserExperienceRequest;
using Obroria.Redux.Actions.ReplenishableThing;
using Obroria.Status;
using Obroria.Ui.ProductControl.Crosswave;
using Obroria.Ui.ProductControlV2;
using Xamarin.Forms;
using Obroria.Ui.ProductControl;

namespace Obroria.ViewModels
{
    public class ProductControlViewModel : ReactiveObject, IActivatableViewModel, IContainerInitializable<string, string, string, ModelType>
    {
        /// <summary>
        /// Pushed true while MQTT is reconnecting over a live network, so the spinner shows during
        /// reconnects even when the store's own loading flag is off.
        /// </summary>
        private readonly BehaviorSubject<bool> _refreshingContent = new BehaviorSubject<bool>(false);
        public IObservable<bool> IsScheduleAndHistoryDisabledObservable { get; set; }
        public IObservable<bool> IsActivatedObservable { get; set; }
        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        private readonly IMapper _mapper;
        private readonly Container _container;
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IEmbeddedResourceService _embeddedResourceService;
        private readonly IImageFileForModelNumber _imageFileForModelNumber;
        private readonly IStringProvider _stringProvider;
        private readonly ICultureService _cultureService;
        private readonly DateUtilsInterface _dateUtilsInterface;
        private readonly IReplenishableThingRepository _replenishableThingRepository;
        private readonly IModalPresenter _modalPresenter;
        private readonly IDeviceUpdater _deviceUpdater;
        private readonly IStringNameForModelType _stringNameForModelType;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly IProductService _productDetailsRepository;
        private readonly IThingsService _thingsService;
        private readonly IUserService _userService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductHistoryService _productHistoryService;
        private readonly IProductController _productController;
        private readonly IBackgroundManager _backgroundManager;
        private readonly ITimezoneService _timezoneService;
        private readonly IDateRangeService _dateRangeService;
        private readonly IMqttService _mqttService;
        public ReactiveCommand<Unit, Unit> ManageDurableCommand;
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        /// <summary>
        /// Index of the offline view, which SetCarouselPages puts first in every carousel it
        /// builds.
        /// </summary>
        private const int OFFLINE_SCREEN = 0;
        /// <summary>
        /// Starts at 1, the first content page after the offline view, so coming back online before
        /// any page was remembered lands on the first tab.
        /// </summary>
        private int _lastScreenShown = 1;
        public int LastScreenShown
        {
            get => _lastScreenShown;
            set
            {
                // Writes of the offline index are ignored, so the field always names a content
                // page to return to; for example, setting 2 and then 0 leaves 2.
                _lastScreenShown = (value != OFFLINE_SCREEN) ? value : _lastScreenShown;
            }
        }
        /// <summary>
        /// Maps each localized tab label to a fixed key. The tab order matches the carousel order
        /// shifted by one, since the offline view sits before the first tab.
        /// </summary>
        private Dictionary<string, string> _buttonTabs = new Dictionary<string, string>();
        public Dictionary<string, string> ButtonTabs
        {
            get => _buttonTabs;
            set => this.RaiseAndSetIfChanged(ref _buttonTabs, value);
        }
        /// <summary>
        /// Both styles are read from the application resources when the type is first used, so both
        /// keys must already exist in Application.Current.Resources or the lookup fails during type
        /// initialization.
        /// </summary>
        public static Style ButtonSelectedStyle = (Style)Application.Current.Resources["Button_Page_Control"];
        public static Style ButtonUnSelectedStyle = (Style)Application.Current.Resources["Button_Page_Control_Unselected"];
        private int _selectedPage = 1;
        public int SelectedPageIndex
        {
            get => _selectedPage;
            set
            {
                // Before the carousel is built, or for an index past its end, only the stored
                // index changes and CurrentPage stays as it was.
                if (_carouselPages != null
                    && value < _carouselPages.Count)
                {
                    // The old page's appearing flag is cleared before the swap and the new page's
                    // flag is set after it, so only the visible page's view model is marked as
                    // appearing.
                    UpdateIsAppearingState(false);
                    CurrentPage = _carouselPages[value];
                    UpdateIsAppearingState(true);
                }
                this.RaiseAndSetIfChanged(ref _selectedPage, value);
            }
        }
        private List<View> _carouselPages;
        private View _currentPage;
        public View CurrentPage
        {
            get => _currentPage;
            set => this.RaiseAndSetIfChanged(ref _currentPage, value);
        }

        private string _thingName;
        public string ThingName
        {
            get => _thingName;

            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }


        private string _friendlyName;
        public string FriendlyName
        {
            get => _friendlyName;

            set => this.RaiseAndSetIfChanged(ref _friendlyName, value);
        }

        private ReplenishableThing _replenishableThing = null;
        public ReplenishableThing ReplenishableThing
        {
            get => _replenishableThing;
            set => this.RaiseAndSetIfChanged(ref _replenishableThing, value);
        }

        private ModelType? _modelType;
        private string _baseModelNumber;

        /// <summary>
        /// Forwards the flag to the current page's view model: robot and Crosswave models take
        /// IsAppearing, while maintenance and both history models take ViewAppearing. Any other
        /// page, such as the offline or schedule views, a null CurrentPage, or a page whose
        /// ViewModel is still null, is left unchanged.
        /// </summary>
        public void UpdateIsAppearingState(bool isAppearing)
        {
            switch (CurrentPage)
            {
                case ProductControlRobotView robotView:
                    if (robotView.ViewModel != null)
                        robotView.ViewModel.IsAppearing = isAppearing;
                    break;
                case ProductControlMaintenanceView maintenanceView:
                    if (maintenanceView.ViewModel != null)
                        maintenanceView.ViewModel.ViewAppearing = isAppearing;
                    break;
                case ProductControlHistoryView historyView:
                    if (historyView.ViewModel != null)
                        historyView.ViewModel.ViewAppearing = isAppearing;
                    break;
                case ProductControlCrosswaveView crosswaveView:
                    if (crosswaveView.ViewModel != null)
                        crosswaveView.ViewModel.IsAppearing = isAppearing;
                    break;
                case CrosswaveHistoryView crosswaveHistoryView:
                    if (crosswaveHistoryView.ViewModel != null)
                        crosswaveHistoryView.ViewModel.ViewAppearing = isAppearing;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds ButtonTabs and _carouselPages for the model type. Every page view model is
        /// given the current ThingName, so Initialize must run first, and pages receive the
        /// activation's CompositeDisposable, which ties their subscriptions to that activation.
        /// </summary>
        private void SetCarouselPages(ModelType modelType, CompositeDisposable disposable)
        {
            // The offline view is resolved from the container and placed at index 0 in each
            // supported layout.
            var offlineView = _container.GetInstance<ProductControlOfflineView>();
            offlineView.ViewModel.Initialize(modelType);

            var robotLabel = _stringProvider.GetString("robot_label");
            var crosswaveLabel = _stringProvider.GetString("crosswave_label");
            var scheduleLabel = _stringProvider.GetString("schedule_label");
            var historyLabel = _stringProvider.GetString("history_label");
            var maintenanceLabel = _stringProvider.GetString("maintenance_label");

            switch (modelType)
            {
                case ModelType.SmartClean1:
                    // Keys are localized labels, so if two labels translate to the same text, the
                    // initializer's Add throws on the duplicate key.
                    ButtonTabs = new Dictionary<string, string>
                    {
                        {robotLabel, "ROBOT"},
                        {scheduleLabel, "SCHEDULE"},
                        {historyLabel, "HISTORY"}
                    };

                    _carouselPages = new List<View>()
                    {
                        offlineView,
                        new ProductControlRobotView(new ProductControlRobotViewModel(_store, _analyticsService, _imageFileForModelNumber, _cultureService, _stringNameForModelType, _thingsService, _stringProvider, _mapper, ThingName) , disposable),
                        new ProductControlScheduleView(new ProductControlScheduleViewModel(_store, _dateUtilsInterface, _cultureService, _thingsService, _stringProvider, ThingName), disposable),
                        new ProductControlHistoryView(new ProductControlHistoryViewModel(_store, _stringProvider, _cultureService, _thingsService, _userService, _xamarinFormsDevice, ThingName, _timezoneService, _dateRangeService), disposable)
                    };
                    break;

                case ModelType.CrossWave3:

                    ButtonTabs = new Dictionary<string, string>
                    {
                        {crosswaveLabel, "CROSSWAVE"},
                        {historyLabel, "HISTORY"}
                    };

                    _carouselPages = new List<View>()
                    {
                        offlineView,
                        new ProductControlCrosswaveView(new ProductControlCrosswaveViewModel(_store, _stringProvider, _cultureService, _featureStatusService, _thingsService, _userService, ThingName, _productHistoryService), disposable),
                        new CrosswaveHistoryView(disposable)
                    };
                    break;

                // These four models share the robot, schedule and history pages; SpinWave
                // additionally gets a maintenance page appended at index 4.
                case ModelType.IconPet:
                case ModelType.CleanView:
                case ModelType.SpinWave:
                case ModelType.EV775:

                    _carouselPages = new List<View>()
                    {
                        offlineView,
                        new ProductControlRobotView(new ProductControlRobotViewModel(_store, _analyticsService, _imageFileForModelNumber, _cultureService, _stringNameForModelType, _thingsService, _stringProvider, _mapper, ThingName), disposable),
                        new ProductControlScheduleView(new ProductControlScheduleViewModel(_store, _dateUtilsInterface, _cultureService, _thingsService, _stringProvider, ThingName), disposable),
                        new ProductControlHistoryView(new ProductControlHistoryViewModel(_store, _stringProvider, _cultureService, _thingsService, _userService, _xamarinFormsDevice, ThingName, _timezoneService, _dateRangeService), disposable)
                    };

                    if (modelType == ModelType.SpinWave)
                    {
                        var maintenanceViewModel = new ProductControlMaintenanceViewModel(
                            _store,
                            _analyticsService,
                            _embeddedResourceService,
                            _imageFileForModelNumber,
                            _replenishableThingRepository,
                            _deviceUpdater,
                            _productDetailsRepository,
                            _thingsService,
                            _stringProvider,
                            _featureStatusService,
                            _userService,
                            ThingName);
                        var maintenanceView = new ProductControlMaintenanceView(maintenanceViewModel, _modalPresenter, _stringProvider, _featureStatusService, _store, disposable, _xamarinFormsDevice);

                        ButtonTabs = new Dictionary<string, string>
                        {
                            {robotLabel, "ROBOT"},
                            {scheduleLabel, "SCHEDULE"},
                            {historyLabel, "HISTORY"},
                            {maintenanceLabel, "MAINTENANCE"}
                        };
                        _carouselPages.Add(maintenanceView);
                    }
                    else
                    {
                        ButtonTabs = new Dictionary<string, string>
                        {
                            {robotLabel, "ROBOT"},
                            {scheduleLabel, "SCHEDULE"},
                            {historyLabel, "HISTORY"}
                        };
                    }
                    break;

                // An unknown model type is only logged. ButtonTabs and _carouselPages keep their
                // previous values, which are empty and null on the first call, so
                // SelectedPageIndex then never switches pages.
                default:
                    StructuredLogging.StructuredLogger.Error($"Unknown model type in product control view: {modelType}",
                        StructuredLogging.StructuredLog.SLogProductFamily.Unknown,
                        StructuredLogging.StructuredLog.SLogSubComponent.Unknown,
                        StructuredLogging.StructuredLog.SLogCode.Unknown);
                    break;
            }
        }

        /// <summary>
        /// Records the current page as the one to restore after an offline period. While the
        /// offline view is selected this has no effect, because the LastScreenShown setter ignores
        /// index 0.
        /// </summary>
        public void SetSelectedPage()
        {
            LastScreenShown = SelectedPageIndex;
        }

        /// <summary>
        /// Activation source for WhenActivated; each activation supplies the CompositeDisposable
        /// that ShowView's subscriptions are tied to.
        /// </summary>
        public readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;
        /// <summary>
        /// Holds the latest activation's disposable, starting as null, so an activation that
        /// arrives before OnNavigationComplete is replayed to that method's subscription later.
        /// </summary>
        private readonly BehaviorSubject<CompositeDisposable> activatedSubject = new BehaviorSubject<CompositeDisposable>(null);
        public ProductControlViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IEmbeddedResourceService embeddedResourceService,
            IImageFileForModelNumber imageFileForModelNumber,
            IStringProvider stringProvider,
            DateUtilsInterface dateUtilsInterface,
            ICultureService cultureService,
            IReplenishableThingRepository replenishableThingRepository,
            IModalPresenter modalPresenter,
            IDeviceUpdater deviceUpdater,
            IStringNameForModelType stringNameForModelType,
            IFeatureStatusService featureStatusService,
            IProductService productDetailsRepository,
            IThingsService thingsService,
            IUserService userService,
            IXamarinFormsDevice xamarinFormsDevice,
            IMapper mapper,
            Container container,
            IProductHistoryService productHistoryService,
            IProductController productController,
            IBackgroundManager backgroundManager,
            ITimezoneService timezoneService,
            IDateRangeService dateRangeService,
            IMqttService mqttService)
        {
            _mapper = mapper;
            _container = container;
            _store = store;
            _analyticsService = analyticsService;
            _embeddedResourceService = embeddedResourceService;
            _imageFileForModelNumber = imageFileForModelNumber;
            _stringProvider = stringProvider;
            _dateUtilsInterface = dateUtilsInterface;
            _cultureService = cultureService;
            _replenishableThingRepository = replenishableThingRepository;
            _modalPresenter = modalPresenter;
            _deviceUpdater = deviceUpdater;
            _stringNameForModelType = stringNameForModelType;
            _featureStatusService = featureStatusService;
            _productDetailsRepository = productDetailsRepository;
            _thingsService = thingsService;
            _userService = userService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productHistoryService = productHistoryService;
            _productController = productController;
            _backgroundManager = backgroundManager;
            _timezoneService = timezoneService;
            _dateRangeService = dateRangeService;
            _mqttService = mqttService;

            // The spinner shows when the store's loading flag is set and the network is up, or
            // whenever content is refreshing; for example, loading true with no network hides it
            // unless a refresh is in progress. CombineLatest emits only after all three sources
            // have produced a value, and _refreshingContent supplies false at once.
            LoadingSpinnerVisibleObservable = _store.Observe<bool>(Projections.LoadingSpinnerVisible)
                .CombineLatest(_store.Observe<bool>(Projections.IsNetworkConnected), _refreshingContent.AsObservable(), (isVisible, networkConnected, isRefreshingContent) => (isVisible && networkConnected) || isRefreshingContent);

            // Schedule and history are disabled exactly while the store reports no network
            // connection.
            IsScheduleAndHistoryDisabledObservable = _store.Observe<bool>(Projections.IsNetworkConnected)
                .Select(enabled => !enabled);

            // Closing first marks the visible page as not appearing. It then queues the user
            // experience prompt if the user service allows it, and finally dispatches the close
            // action.
            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                UpdateIsAppearingState(false);
                if (_userService.CanDisplayUserExperiencePopup())
                {
                    _store.Dispatch(new ShowUserExperienceRequestModal());
                }

                _store.Dispatch(new CloseModalSelected());
            });

            // ThingName is read when the command runs, so it reflects the latest Initialize call.
            ManageDurableCommand = ReactiveCommand.Create(() =>
                _store.Dispatch(new ManageDurableSelected(ThingName)));

            // The LoadingStarted dispatch is queued to a task rather than run inside the
            // constructor, and the constructor does not wait for it.
            Task.Factory.StartNew(() => _store.Dispatch(new LoadingStarted()));

            // Each activation either waits for navigation or, once OnNavigationComplete has set
            // navCompleteDisposable, shows the view at once. OnDisappearing does not clear that
            // field, so after the first navigation every later activation takes the direct path.
            this.WhenActivated(disposable =>
            {
                if (navCompleteDisposable == null)
                {
                    activatedSubject.OnNext(disposable);
                }
                else
                {
                    ShowView(disposable);
                }
            });
        }

        /// <summary>
        /// Ends the subscription made by OnNavigationComplete, so later values pushed to
        /// activatedSubject no longer reach ShowView.
        /// </summary>
        public void OnDisappearing()
        {
            navCompleteDisposable?.Dispose();
        }

        /// <summary>
        /// Stores the identity and model type that ShowView and SetCarouselPages depend on. Being
        /// async void, it gives the caller no task, so the caller cannot wait for
        /// ReplenishableThing to load or observe a failure in loading it.
        /// </summary>
        public async void Initialize(string thingName, string baseModelNumber, string friendlyName, ModelType modelType)
        {
            _productController.thingName = thingName;
            ThingName = thingName;
            FriendlyName = friendlyName;
            _modelType = modelType;
            _baseModelNumber = baseModelNumber;
            ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(ThingName);
        }

        private System.IDisposable navCompleteDisposable;
        /// <summary>
        /// Builds the carousel, which is skipped when Initialize has not set a model type, and ties
        /// two subscriptions to the activation's disposable. One picks the offline or content page
        /// from connectivity; the other keeps FriendlyName in step with the device's name.
        /// </summary>
        private void ShowView(CompositeDisposable compositeDisposable)
        {
            if (_modelType.HasValue)
            {
                SetCarouselPages(_modelType.Value, compositeDisposable);
            }

            _store.Observe<bool>(Projections.IsNetworkConnected)
                .CombineLatest(
                    _mqttService.MqttConnectionState,
                    _backgroundManager.StateObservable,
                    (networkConnected, mqttState, backgroundState) =>
                    {
                        // In the background no page or refresh state changes; the latest values
                        // are applied on the next emission after returning to the foreground.
                        if (backgroundState == Obroria.RobotCore.BackgroundManager.State.Foreground)
                        {
                            // Only a connecting MQTT session over a live network counts as
                            // refreshing. While refreshing, the selected page is left alone, so
                            // the view does not switch to offline during a reconnect.
                            var isRefreshing = mqttState == MqttState.Connecting && networkConnected;
                            _xamarinFormsDevice.BeginInvokeOnMainThread(() => _refreshingContent.OnNext(isRefreshing));
                            if (!isRefreshing)
                            {
                                var isOnline = networkConnected && mqttState == MqttState.Connected;
                                // Example: on page 2, when MQTT drops to a non-connecting state,
                                // isOnline is false, LastScreenShown becomes 2 and index 0 shows
                                // the offline view. When MQTT reconnects, SelectedPageIndex is 0,
                                // so index becomes LastScreenShown and the view returns to page 2.
                                var index = isOnline
                                            ? (SelectedPageIndex == OFFLINE_SCREEN) ? LastScreenShown : SelectedPageIndex
                                            : OFFLINE_SCREEN;
                                if (!isOnline && SelectedPageIndex != OFFLINE_SCREEN)
                                    LastScreenShown = SelectedPageIndex;
                                // Page changes touch views, so they are posted to the main thread.
                                // The index itself is computed before posting, from the selection
                                // current at that moment.
                                _xamarinFormsDevice.BeginInvokeOnMainThread(() => SelectedPageIndex = index);
                            }
                        }
                        // The combined value is unused: the selector runs for its side effects,
                        // and Subscribe keeps the chain alive until the activation ends.
                        return true;
                    })
                .Subscribe()
                .DisposeWith(compositeDisposable);

            // Each device update replaces FriendlyName with the device's current name, overriding
            // the value passed to Initialize.
            _thingsService.ThingObservable(ThingName)
                .Subscribe(device =>
                {
                    FriendlyName = device.Name;
                })
                    .DisposeWith(compositeDisposable);
        }

        /// <summary>
        /// Subscribes to activatedSubject. Because it is a BehaviorSubject, the latest activation
        /// disposable is replayed at once, and its initial null, meaning no activation yet, is
        /// skipped.
        /// </summary>
        public void OnNavigationComplete()
        {
            navCompleteDisposable = activatedSubject
                .Subscribe(d =>
                {
                    if (d != null)
                    {
                        ShowView(d);
                    }
                });
        }
    }
}
