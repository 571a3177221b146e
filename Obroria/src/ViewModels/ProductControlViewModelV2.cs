/*
 * Drives a product control screen. Initialize picks the carousel pages, tab labels and automation
 * ids from the product family and model type, and the selected tab index then moves the carousel
 * and sets the current page. Spinner visibility merges a store projection with a local refreshing
 * flag, and a timer dispatches LoadingComplete if the spinner stays up for five seconds. While
 * activated, it watches the MQTT state, the network state and the foreground state to set the
 * refreshing and online flags, and it copies the device name into FriendlyName. Initialize must
 * run before activation, because FriendlyNameObservable is assigned there and used in
 * WhenActivated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Timers;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Mqtt;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.CommercialPreferences;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.ProductControlPage;
using Obroria.RobotCore;
using static Obroria.RobotCore.BackgroundManager;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.User;
using Obroria.Status;
using Obroria.Ui.Modals;
using Obroria.Ui.ProductControlV2;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class ProductControlViewModelV2 : ReactiveObject, IActivatableViewModel
    {
        /// <summary>
        /// In milliseconds: 5000 ms, so the spinner can show for five seconds before OnTimedEvent
        /// dispatches LoadingComplete.
        /// </summary>
        private const int LOADING_SPINNER_TIMEOUT_DURATION = 5000;

        /// <summary>
        /// These styles are read from the application resources once, when the type is first used,
        /// so Application.Current must already hold both keys by then.
        /// </summary>
        public static Style ButtonSelectedStyle = (Style)Xamarin.Forms.Application.Current.Resources["Button_Page_Control"];
        public static Style ButtonUnSelectedStyle = 
            (Style)Xamarin.Forms.Application.Current.Resources["Button_Page_Control_Unselected"];

        /// <summary>
        /// Starts disabled. The Elapsed handler is attached only when the spinner is armed, and
        /// Elapsed is raised on a thread-pool thread, not the UI thread.
        /// </summary>
        private System.Timers.Timer _loadingSpinnerTimer = new System.Timers.Timer(LOADING_SPINNER_TIMEOUT_DURATION) { Enabled = false };
        /// <summary>
        /// Maps each tab text to an automation id. Initialize fills it by pairing TabTexts and
        /// AutoIds by position.
        /// </summary>
        Dictionary<string, string> _buttonTabs = new Dictionary<string, string>();
        /// <summary>
        /// Filled per product family in Initialize. The air purifier branches add "SCHEDULE"
        /// whether or not a schedule page was added.
        /// </summary>
        List<string> _autoIds = new List<string>();
        List<string> _tabTexts = new List<string>();

        public Dictionary<string, string> ButtonTabs
        {
            get => _buttonTabs;
            set => this.RaiseAndSetIfChanged(ref _buttonTabs, value);
        }

        public List<string> AutoIds
        {
            get => _autoIds;
            set => this.RaiseAndSetIfChanged(ref _autoIds, value);
        }

        public List<string> TabTexts
        {
            get => _tabTexts;
            set => this.RaiseAndSetIfChanged(ref _tabTexts, value);
        }


        private ObservableCollection<IProductControlPageType> _carouselPages;
        public ObservableCollection<IProductControlPageType> CarouselPages
        {
            get => _carouselPages;
            set => this.RaiseAndSetIfChanged(ref _carouselPages, value);
        }

        public IObservable<string> FriendlyNameObservable;
        /// <summary>
        /// Set to true during a retry or while MQTT is connecting. Its initial false lets the
        /// spinner projection emit as soon as the store does.
        /// </summary>
        private BehaviorSubject<bool> _refreshingContent = new BehaviorSubject<bool>(false);

        private int _position;
        public int Position
        {
            get => _position;
            set => this.RaiseAndSetIfChanged(ref _position, value);
        }

        private IProductControlPageType _currentPage;
        public IProductControlPageType CurrentPage
        {
            get => _currentPage;
            set => this.RaiseAndSetIfChanged(ref _currentPage, value);
        }

        private int _selectedPageIndex;
        /// <summary>
        /// One-based: a value of 1 selects CarouselPages[0]. A value of 0, or a value larger than
        /// the page count, makes the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public int SelectedPageIndex
        {
            get => _selectedPageIndex;
            set
            {
                // We want to delay the update of position because we've a circular binding.
                // if the user swipes before tab control has been updated it can cause an endless loop.
                SetCarouselPagePosition(value - 1);
                // CurrentPage changes at once, while Position only changes after the short delay
                // in SetCarouselPagePosition.
                CurrentPage = CarouselPages[value - 1];

                this.RaiseAndSetIfChanged(ref _selectedPageIndex, value);
            }
        }

        /// <summary>
        /// Index of the maintenance page for air purifiers, and 0 for the other families.
        /// Initialize writes the field directly, so no change notification is raised.
        /// </summary>
        private int _airMaintenancePagePosition;
        public int AirMaintenancePagePosition
        {
            get => _airMaintenancePagePosition;
            set => this.RaiseAndSetIfChanged(ref _airMaintenancePagePosition, value);
        }

        private string _friendlyName;
        public string FriendlyName
        {
            get => _friendlyName;
            set => this.RaiseAndSetIfChanged(ref _friendlyName, value);
        }

        private bool _showOnlineView;
        public bool ShowOnlineView
        {
            get => _showOnlineView;
            set => this.RaiseAndSetIfChanged(ref _showOnlineView, value);
        }

        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }

        /// <summary>
        /// Used by WhenActivated in the constructor; the subscriptions made there are disposed when
        /// the view model is deactivated.
        /// </summary>
        public readonly ViewModelActivator _activator = new ViewModelActivator();

        ViewModelActivator IActivatableViewModel.Activator => _activator;

        private string _offlineText;
        public string OfflineText
        {
            get => _offlineText;
            set => this.RaiseAndSetIfChanged(ref _offlineText, value);
        }

        private readonly IProductController _productController;
        private readonly IStringProvider _stringProvider;
        private readonly IThingsService _thingsService;
        private readonly IAppStore _store;
        private readonly IModalPresenter _modalPresenter;
        private readonly IUserService _userService;
        private readonly IBackgroundManager _backgroundManager;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IMqttService _mqttService;
        private readonly IFeatureStatusService _featureService;

        public ReactiveCommand<Unit, Unit> ManageDurableCommand;
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        public ReactiveCommand<Unit, Unit> RetryCommand;

        public ProductControlViewModelV2(IAppStore store, IProductController productController, IStringProvider stringProvider,
            IThingsService thingsService, IModalPresenter modalPresenter, IUserService userService,
            IBackgroundManager backgroundManager, IXamarinFormsDevice xamarinFormsDevice, IMqttService mqttService,
            IFeatureStatusService featureService)
        {
            _store = store;
            _productController = productController;
            _stringProvider = stringProvider;
            _thingsService = thingsService;
            _modalPresenter = modalPresenter;
            _userService = userService;
            _backgroundManager = backgroundManager;
            _xamarinFormsDevice = xamarinFormsDevice;
            _mqttService = mqttService;
            _featureService = featureService;

            // CombineLatest emits only after both sources have produced a value. Example: store
            // true and refreshing false arms the timer (if it is not already running) and yields
            // true; store false and refreshing true yields true without arming it.
            LoadingSpinnerVisibleObservable = _store.Observe<bool>(Projections.LoadingSpinnerVisible)
                .CombineLatest(_refreshingContent.AsObservable(),
                    (isVisible, isRefreshingContent) =>
                    {
                        // The Enabled check keeps the handler from being attached twice while a
                        // countdown is running.
                        if (isVisible && !(isRefreshingContent) && !_loadingSpinnerTimer.Enabled)
                        {
                            _loadingSpinnerTimer.Elapsed += OnTimedEvent;
                            _loadingSpinnerTimer.Enabled = true; 
                        }

                        return isVisible || isRefreshingContent;
                    });

            OfflineText = _stringProvider.GetString("unit_unreachable");

            // When the user experience popup is allowed, its request is dispatched before the
            // close, so both actions reach the store in that order.
            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                if (_userService.CanDisplayUserExperiencePopup())
                {
                    _store.Dispatch(new ShowUserExperienceRequestModal());
                }

                _store.Dispatch(new CloseModalSelected());
            });

            ManageDurableCommand = ReactiveCommand.Create(() =>
            {
                // thingName is the value set on the shared controller by Initialize.
                _store.Dispatch(new ManageDurableSelected(_productController.thingName));
            });

            RetryCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                //RetryCommand does not disable, so it is possible to get stuck in a loop of displaying "no internet" 
                //modal, tapping it, and displaying it again repeatedly. 
                //This if case prevents that loop by falling out if there is no internet
                var isNetworkConnected = await _store.Observe<bool>(Projections.IsNetworkConnected).FirstAsync();
                if (!isNetworkConnected)
                {
                    // The tokens are string keys for the modal presenter, not display text.
                    var modalOptions = new ModalOptions()
                    {
                        ModalKey = "NoInternetModal",
                        TitleToken = "no_internet",
                        BodyToken = "no_internet_error",
                        OptionsTokens = new [] { "ok_button" },
                        ModalIcon = "icon_warning"
                    };

                    _modalPresenter.PresentMultiOptionModal(modalOptions);
                    StructuredLogger.Warn("Not attepting refresh as device is not online.");
                    return;
                }

                // The refreshing flag is pushed through the main thread so the spinner bindings
                // update on the UI thread.
                _xamarinFormsDevice.BeginInvokeOnMainThread(() => _refreshingContent.OnNext(true));

                // Failures are logged and swallowed, so the flag below is reset to false whether
                // or not the refresh succeeded.
                try
                {
                    await _mqttService.ForceRefreshMqttConnection();
                    await _thingsService.SyncThingsAndSubscribe();
                }
                catch (Exception e)
                {
                    StructuredLogger.Warn($"Failed to retry: {e}");
                }

                _xamarinFormsDevice.BeginInvokeOnMainThread(() => _refreshingContent.OnNext(false));
            });

            this.WhenActivated(disposable =>
            {
                // The Subscribe call has no handler. It only keeps the combined stream alive until
                // deactivation, and all the work happens as side effects in the selector.
                _mqttService.MqttConnectionState
                            .CombineLatest(
                                _store.Observe<bool>(Projections.IsNetworkConnected),
                                _backgroundManager.StateObservable,
                                (mqttState, networkConnected, backgroundState) =>
                                {
                                    // Emissions while the app is not in the foreground change
                                    // nothing, so both flags keep their last foreground values.
                                    if (backgroundState == Obroria.RobotCore.BackgroundManager.State.Foreground)
                                    {
                                        // The non-short-circuit & gives the same result as && for
                                        // these bools. Connecting while the network is up counts
                                        // as refreshing.
                                        bool isRefreshing = mqttState == MqttState.Connecting & networkConnected;

                                        _xamarinFormsDevice.BeginInvokeOnMainThread(() => _refreshingContent.OnNext(isRefreshing));
                                        // The online view is decided only when not refreshing. For
                                        // example, Connected with the network up shows it, while
                                        // Connecting with no network gives both isRefreshing and
                                        // showView as false.
                                        if (!isRefreshing)
                                        {
                                            bool showView = mqttState == MqttState.Connected & networkConnected;
                                            _xamarinFormsDevice.BeginInvokeOnMainThread(() => ShowOnlineView = showView);
                                        }
                                    }
                                    return mqttState;
                                })
                            .Subscribe().DisposeWith(disposable);

                // The subscription fails with a null reference if Initialize has not assigned this
                // observable yet.
                FriendlyNameObservable
                    .Do(f => FriendlyName = f)
                    .Subscribe().DisposeWith(disposable);
            });
        }

        public void Initialize(string thingName, string baseModelNumber, string friendlyName, ModelType modelType, ProductFamily productFamily)
        {
            var autoIds = new List<string>();

            FriendlyName = friendlyName;
            // Reset so a previous initialization does not leak through. The air purifier case
            // below overwrites it.
            _airMaintenancePagePosition = 0;

            // The controller is shared state: ManageDurableCommand reads this thingName later.
            _productController.thingName = thingName;
            // Empty names are filtered out, so the friendlyName passed in is not overwritten by a
            // blank device name.
            FriendlyNameObservable = _thingsService.ThingObservable(thingName).Select(connectedDevice => connectedDevice.Name)
                .Where(name => !string.IsNullOrEmpty(name));

            var carouselPageTypes = new ObservableCollection<IProductControlPageType>();

            switch (productFamily)
            {
                case ProductFamily.AirPurifier:
                    if (modelType == ModelType.Air280)
                    {
                        carouselPageTypes.Add(new AirControl280PageType());
                        if (_featureService.GetStatus("AirSchedulingEnabled", baseModelNumber)){
                            carouselPageTypes.Add(new AirSchedulePageType());
                        }
                        carouselPageTypes.Add(new MaintenancePageType());
                        carouselPageTypes.Add(new AirHistory280PageType());

                        autoIds.Add("AIR280");
                        autoIds.Add("SCHEDULE");
                        autoIds.Add("MAINTENANCE");
                        autoIds.Add("HISTORY");
                    }
                    else
                    {
                        carouselPageTypes.Add(new AirControlPageType());
                        if (_featureService.GetStatus("AirSchedulingEnabled", baseModelNumber))
                        {
                            carouselPageTypes.Add(new AirSchedulePageType());
                        }
                        carouselPageTypes.Add(new MaintenancePageType());
                        carouselPageTypes.Add(new HistoryPageType());

                        autoIds.Add("AIR320");
                        autoIds.Add("SCHEDULE");
                        autoIds.Add("MAINTENANCE");
                        autoIds.Add("HISTORY");
                    }
                    // With scheduling enabled the order is control, schedule, maintenance, which
                    // gives 2; without it, the maintenance page gives 1.
                    _airMaintenancePagePosition = carouselPageTypes.ToList().FindIndex(t => t is MaintenancePageType);
                    break;
                case ProductFamily.CrossWave:
                    carouselPageTypes.Add(new CrosswaveX7ControlPageType());
                    carouselPageTypes.Add(new MultisurfaceHistoryPageType());

                    autoIds.Add("CROSSWAVE");
                    autoIds.Add("HISTORY");
                    break;
                // Only SpinWave2 adds pages. Any other robot model leaves the collection empty,
                // with no log entry.
                case ProductFamily.Robot:
                    if (modelType == ModelType.SpinWave2)
                    {
                        carouselPageTypes.Add(new MappingRobotPageType());
                        carouselPageTypes.Add(new MappingSchedulePageType());
                        carouselPageTypes.Add(new MappingHistoryPageType());
                        carouselPageTypes.Add(new MappingMaintenancePageType());

                        autoIds.Add("SPINWAVE2");
                        autoIds.Add("SCHEDULE");
                        autoIds.Add("HISTORY");
                        autoIds.Add("MAINTENANCE");
                    }
                    break;
                default:
                    // Nothing is added here, so CarouselPages ends up empty and SelectedPageIndex
                    // cannot select anything.
                    StructuredLogger.Error($"Unknown model type for the product control view: {modelType}");
                    break;
            }

            // A new collection is assigned, which raises the change notification for the carousel
            // binding.
            CarouselPages = carouselPageTypes;

			var translatedTexts = new List<string>();
            foreach (var page in CarouselPages)
            {
				// Each page supplies its own name token; the translated text is uppercased with
				// the current culture.
				translatedTexts.Add(_stringProvider.GetString(page.PageNameToken).ToUpper());
            }

            TabTexts = new List<string>(translatedTexts);
            AutoIds = new List<string>(autoIds);

            // Zip pairs by position and stops at the shorter list. ToDictionary throws
            // ArgumentException if two pages translate to the same text.
            ButtonTabs = TabTexts.Zip(AutoIds, (k,v) => new { k, v }).ToDictionary(x => x.k, x => x.v);
        }

        /// <summary>
        /// Being async void, this returns to the setter at the first await. An exception after the
        /// delay cannot be observed by the caller.
        /// </summary>
        private async void SetCarouselPagePosition(int position)
        {
            #pragma warning disable
            await Task.Delay(10);
            #pragma warning restore
            Position = position;
        }

        /// <summary>
        /// Runs on the timer's thread. It dispatches LoadingComplete, then disables the timer and
        /// detaches the handler, so the next visible emission can arm it again.
        /// </summary>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            _store.Dispatch(new LoadingComplete());

            if (_loadingSpinnerTimer.Enabled)
            {
                _loadingSpinnerTimer.Enabled = false;
                _loadingSpinnerTimer.Elapsed -= OnTimedEvent;
            }
        }
    }
}
