/*
 * Drives a clean-cycle screen for one connected device. Initialize supplies a thing name and
 * stores that device's stream in CurrentDeviceObservable, which activation later subscribes to, so
 * Initialize is expected to run first. Each device emission derives a model-type description,
 * which becomes the prefix for illustration names, the info label and the how-to card keys. The
 * same emission starts the product-details lookup for a clean-cycle video and requests this year's
 * clean history. History results come out through ProductHistoryResultObservable and are applied
 * by ProcessProductCleanHistory, which acts only while the screen is appearing and after a request
 * has been made.
 */
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Persistence;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.Status;
using Obroria.Utils;
using StructuredLogging;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui.Models;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Reflection;


namespace Obroria.ViewModels
{
    public class CleanCycleViewModel : ReactiveObject, IActivatableViewModel, Utils.IContainerInitializable<string>
    {
        private readonly VeldeNex.IAppStore _store;
        /// <summary>
        /// Read from the "CWProductHistory" feature status in the constructor; while false,
        /// GetHistoryData does nothing, so no history is requested and the placeholder values stay.
        /// </summary>
        public bool IsCwProductHistoryStatusEnabled;
        private readonly IStringProvider _stringProvider;
        private readonly IThingsService _thingsService;
        /// <summary>
        /// Used only for GetProductDetails, while _productService below is used only for
        /// GetProductTypeOrNull.
        /// </summary>
        private readonly IProductService _productDetailsRepository;
        private readonly IProductHistoryService _productHistoryService;
        private readonly ICultureService _cultureService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductService _productService;
        /// <summary>
        /// Filled, together with _videoPlayerScript, on a background task on iOS only;
        /// OpenVideoCommand copies both into the video card before loading it.
        /// </summary>
        private string _videoPlayerHtml;
        private string _videoPlayerScript;
        /// <summary>
        /// Set by the device subscription and used as the prefix for image names and string keys;
        /// while it is null or empty, CreateHowToData returns no cards.
        /// </summary>
        private string _modelTypeDescription;
        /// <summary>
        /// Set to true by GetHistoryData once the feature is enabled and never reset here, so
        /// history is requested at most once per instance; ProcessProductCleanHistory also ignores
        /// results until it is true.
        /// </summary>
        private bool _historyDataRetrieved = false;

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public ReactiveCommand<Unit, Unit> OpenVideoCommand;

        private List<HowToCard> _howToCardsCoverFlowSource = new List<HowToCard>();
        public List<HowToCard> HowToCardsCoverFlowSource { get => _howToCardsCoverFlowSource; set => this.RaiseAndSetIfChanged(ref _howToCardsCoverFlowSource, value); }

        VideoCardContent _videoContentCleanCycle;
        public VideoCardContent VideoContentCleanCycle { get => _videoContentCleanCycle; set => this.RaiseAndSetIfChanged(ref _videoContentCleanCycle, value); }

        bool _videoIsVisible;
        public bool VideoIsVisible { get => _videoIsVisible; set => this.RaiseAndSetIfChanged(ref _videoIsVisible, value); }

        string _lastCleanCycle;
        public string LastCleanCycle { get => _lastCleanCycle; set => this.RaiseAndSetIfChanged(ref _lastCleanCycle, value); }

        bool _lastCleanCycleIsVisible;
        public bool LastCleanCycleIsVisible { get => _lastCleanCycleIsVisible; set => this.RaiseAndSetIfChanged(ref _lastCleanCycleIsVisible, value); }

        string _lifetimeCleanCount;
        public string LifetimeCleanCount { get => _lifetimeCleanCount; set => this.RaiseAndSetIfChanged(ref _lifetimeCleanCount, value); }

        string _lifetimeCycleCount;
        public string LifetimeCycleCount { get => _lifetimeCycleCount; set => this.RaiseAndSetIfChanged(ref _lifetimeCycleCount, value); }

        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        public IObservable<ProductCleanHistoryResult> ProductHistoryResultObservable { get; }

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }

        string _cleanCycleInfoLabel;
        public string CleanCycleInfoLabel { get => _cleanCycleInfoLabel; set => this.RaiseAndSetIfChanged(ref _cleanCycleInfoLabel, value); }

        ConnectedDevice _currentDevice;
        public ConnectedDevice CurrentDevice { get => _currentDevice; set => this.RaiseAndSetIfChanged(ref _currentDevice, value); }

        ImageSource _productIllustration;
        public ImageSource ProductIllustration { get => _productIllustration; set => this.RaiseAndSetIfChanged(ref _productIllustration, value); }

        ImageSource _cycleIllustration;
        public ImageSource CycleIllustration { get => _cycleIllustration; set => this.RaiseAndSetIfChanged(ref _cycleIllustration, value); }

        bool _isAppearing = true;
        public bool IsAppearing { 
            get => _isAppearing; 
            
            set
            {
                // Becoming visible again triggers the first history request if the device arrived
                // while the screen was hidden; the request is made before the change notification
                // is raised.
                if(value && !_historyDataRetrieved && CurrentDevice != null && !String.IsNullOrEmpty(CurrentDevice.ThingName))
                {
                    GetHistoryData();
                }
                this.RaiseAndSetIfChanged(ref _isAppearing, value);
            }
        }

        public CleanCycleViewModel(
            VeldeNex.IAppStore store, 
            IEmbeddedResourceService embeddedResourceService, 
            ICultureService cultureService, 
            IStringProvider stringProvider, 
            IFeatureStatusService flagService, 
            IThingsService thingsService, 
            IProductService productDetailsRepository,
            IProductHistoryService productHistoryService, 
            IXamarinFormsDevice xamarinFormsDevice,
            IProductService productService)
        {
            _store = store;
            _cultureService = cultureService;
            _stringProvider = stringProvider;
            _thingsService = thingsService;
            _productDetailsRepository = productDetailsRepository;
            _productHistoryService = productHistoryService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productService = productService;
            // Placeholder labels are set up front so the screen has text before any history result
            // arrives.
            SetHistoryDefaultValues(_stringProvider);

            if (_xamarinFormsDevice.GetRuntimePlatform() == Device.iOS)
            {
                // The task is not awaited, so the constructor returns before the player HTML and
                // script are loaded.
                Task.Factory.StartNew(() =>
                {
                    _videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                    _videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
                });
            }

            IsCwProductHistoryStatusEnabled = flagService.GetStatus("CWProductHistory");

            LoadingSpinnerVisibleObservable = _store.Observe(Obroria.Redux.Projections.LoadingSpinnerVisible).Select(isVisible => isVisible);

            ProductHistoryResultObservable = _productHistoryService.ProductCleanHistoryResult;

            // The command and the device subscription are rebuilt on each activation, and the
            // subscription is disposed on deactivation.
            this.WhenActivated((CompositeDisposable disposable) =>
            {
                OpenVideoCommand = ReactiveCommand.Create(() =>
                {
                    if (!string.IsNullOrEmpty(VideoContentCleanCycle?.VideoUrl))
                    {
                        // A non-empty URL that is not absolute shows a critical error alert
                        // instead of attempting playback.
                        if (!Uri.TryCreate(VideoContentCleanCycle.VideoUrl, UriKind.Absolute, out var _))
                        {
                            var title = stringProvider.GetString("video_link_broken_error_title");
                            var message = stringProvider.GetString("video_link_broken_error_message");
                            store.Dispatch(new Redux.Actions.ErrorAlerts.ShowErrorAlert(title, message, "icon_warning_critical", null));
                        }
                        else if (_xamarinFormsDevice.GetRuntimePlatform() == Device.iOS)
                        {
                            // On iOS the video plays in an embedded web view fed with the
                            // preloaded HTML and script; other platforms dispatch OpenVideo with
                            // the URL.
                            VideoContentCleanCycle.WebViewHtml = _videoPlayerHtml;
                            VideoContentCleanCycle.WebViewJavascript = _videoPlayerScript;
                            VideoContentCleanCycle.LoadVideo();
                        }
                        else
                        {
                            _store.Dispatch(new Redux.Actions.LandingPage.OpenVideo(VideoContentCleanCycle.VideoUrl));
                        }
                    }
                });

                CurrentDeviceObservable
                    .Subscribe(device =>
                    {
                        CurrentDevice = device;
                        var productType = _productService.GetProductTypeOrNull(device.ModelNumber);
                        // An unknown model number falls back to CrossWave3, so image names and
                        // string keys are still built.
                        var modelType = productType?.ModelType ?? ModelType.CrossWave3;
                        _modelTypeDescription = ((Enum)modelType).GetDescription();
                        // For a description "d", this yields "illustration_d_cleancycle"; the
                        // string is converted to a file-based ImageSource.
                        CycleIllustration = ($"illustration_{_modelTypeDescription}_cleancycle");
                        ProductIllustration = ($"illustration_{_modelTypeDescription}");
                        CleanCycleInfoLabel = _stringProvider.GetString($"{_modelTypeDescription}_clean_cycle_info");

                        HowToCardsCoverFlowSource = CreateHowToData();
                        // While a video is already visible the lookup is skipped, so a repeated
                        // device emission does not fetch product details again.
                        if(IsAppearing && CurrentDevice != null && !VideoIsVisible) MapProductDetails(CurrentDevice?.ModelNumber);
                        if (!_historyDataRetrieved && IsAppearing && CurrentDevice != null && !String.IsNullOrEmpty(CurrentDevice.ThingName)) GetHistoryData();
                    })
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Only the first device in the result is used, and counts are rounded to whole numbers: a
        /// value of 12.6 shows "13", 12.5 shows "12" (round-half-to-even), and a missing
        /// measurement shows "0".
        /// </summary>
        public void ProcessProductCleanHistory(ProductCleanHistoryResult productCleanHistoryResult)
        {
            if (IsAppearing && _historyDataRetrieved)
            {
                // Ends the loading state begun by LoadingStarted in GetHistoryData.
                _store.Dispatch(new Redux.Actions.Loading.LoadingComplete());

                var deviceHistoryList = productCleanHistoryResult?.DevicesList;

                if (deviceHistoryList != null && deviceHistoryList.Count > 0 && deviceHistoryList.FirstOrDefault() != null)
                {
                    var deviceHistory = deviceHistoryList.FirstOrDefault();
                    var cleanCountMeasurement = deviceHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.CleanCount);
                    // The lifetime cycle count is taken from the RinseCount measurement.
                    var cycleCountMeasurement = deviceHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.RinseCount);

                    LifetimeCleanCount = Math.Round(cleanCountMeasurement?.Value ?? 0, 0).ToString();
                    LifetimeCycleCount = Math.Round(cycleCountMeasurement?.Value ?? 0, 0).ToString();

                    DateTime? lastCleanDay = null;
                    // Keeps the latest date regardless of order; for days dated 3 March and 9
                    // January, 3 March wins.
                    foreach (Day day in deviceHistory.Days)
                    {
                        if (lastCleanDay == null || day.Date > lastCleanDay)
                        {
                            lastCleanDay = day.Date;
                        }
                    }

                    var lastCleanCycle = _stringProvider.GetString("last_clean_cycle");

                    if (lastCleanDay != null)
                    {
                        var lastCleanCycleTime = DateUtils.GetFormattedDayWithShortenedMonth(_cultureService, (DateTime)lastCleanDay);
                        LastCleanCycle = lastCleanCycle + " " + lastCleanCycleTime;
                        LastCleanCycleIsVisible = true;
                    }
                    else
                    {
                        // With no days the label is hidden and reset to the bare prefix text.
                        LastCleanCycleIsVisible = false;
                        LastCleanCycle = lastCleanCycle ?? "";
                    }
                }
                else
                {
                    // A null or empty device list resets the labels to their placeholders.
                    SetHistoryDefaultValues(_stringProvider);
                }
            }
        }

        /// <summary>
        /// Hides the video first, then shows it only when the product details contain an entry for
        /// the given model number and that entry has a video tagged as the clean-cycle video;
        /// nothing happens while VideoContentCleanCycle is null.
        /// </summary>
        private async void MapProductDetails(string sku)
        {
            VideoIsVisible = false;
            var _productDetails = await _productDetailsRepository.GetProductDetails(false);
            if (_productDetails != null && VideoContentCleanCycle != null)
            {
                var hasDetailsForThing = _productDetails.TryGetValue(sku, out var productDetails);
                if (!hasDetailsForThing) return;

                // The first tagged video wins; null entries are passed over because of the
                // null-conditional and the "== true" comparison.
                var cleanCycleVideo = productDetails.Videos?.FirstOrDefault(video => video?.Tags.Any(tag => tag.Equals(ObroriaCMSTag.CrosswaveCleanCycleVideo)) == true);
                if (cleanCycleVideo == null) return;
               
                VideoIsVisible = true;
                VideoContentCleanCycle.VideoImageUrl = cleanCycleVideo.Thumbnail;
                VideoContentCleanCycle.VideoUrl = cleanCycleVideo.Url;
                VideoContentCleanCycle.Title = cleanCycleVideo.Title;
            }
        }

        /// <summary>
        /// Probes up to ten numbered string pairs and keeps a card only when both its header and
        /// description are non-empty. CardIndex counts only the kept cards, while the rinse icon
        /// depends on the probed number: if pairs 1, 2 and 4 exist, the cards get indices 1, 2 and
        /// 3, the total is 3, and only the card from pair 2 has the icon.
        /// </summary>
        private List<HowToCard> CreateHowToData()
        {
            List<HowToCard> cleanCycleHowToCards = new List<HowToCard>();
            if (!string.IsNullOrEmpty(_modelTypeDescription))
            {
                int currentCardMax = 0;
                int maxPossibleHowToCards = 10;
                int[] rinseDataCardIndices = { 2, 3 } ;
                var tipNumberTemplate = _stringProvider.GetString("how_to_card_number") ?? string.Empty;
                for (int i = 1; i <= maxPossibleHowToCards; i++)
                {
                    var description = _stringProvider.GetStringOrEmpty($"{_modelTypeDescription}_clean_cycle_how_to_{i}");
                    var header = _stringProvider.GetStringOrEmpty($"{_modelTypeDescription}_clean_cycle_how_to_header_{i}");
                    if (!string.IsNullOrEmpty(description) && !string.IsNullOrEmpty(header))
                    {
                        currentCardMax++;
                        string icon = rinseDataCardIndices.Contains(i) ? "icon_data_rinse" : string.Empty;
                        cleanCycleHowToCards.Add(new HowToCard(header, description, icon, string.Empty, currentCardMax));
                    }
                }

                cleanCycleHowToCards.ForEach(x => 
                {
                    // Fills both placeholders after the loop, because the total card count is only
                    // known then.
                    var numberLabel = tipNumberTemplate.Replace("[This Card Number]", $"{x.CardIndex}")?.Replace("[Total Number of Cards]", $"{currentCardMax}");
                    x.CardNumberLabel = numberLabel;
                });
            }
            return cleanCycleHowToCards;
        }

        private void GetHistoryData()
        {
            if (IsCwProductHistoryStatusEnabled)
            {
                // The flag is set before the request is made, so a request that throws is not
                // retried.
                _historyDataRetrieved = true;
                // The range covers 1 January to 31 December of the current year in local time.
                DateTime fromDate = new DateTime(DateTime.Now.Year, 1, 1);
                DateTime toDate = new DateTime(DateTime.Now.Year, 12, 31);
                
                if (CurrentDevice != null)
                {
                    _store.Dispatch(new Redux.Actions.Loading.LoadingStarted());
                    try
                    {
                        // No result is read here; the service publishes results through its
                        // ProductCleanHistoryResult stream.
                        _productHistoryService.GetProductCleanHistoryResult(new List<string> { CurrentDevice.ThingName }, fromDate, toDate);
                    }
                    catch (Exception e)
                    {
                        StructuredLogger.Warn($"Error retrieving history data {e}");
                    }
                }
            }
        }

        private void SetHistoryDefaultValues(IStringProvider stringProvider)
        {
            // Uses the shared empty-label text from ProductControlHistoryViewModel so both screens
            // show the same placeholder.
            LifetimeCleanCount = ProductControlHistoryViewModel.EmptyLabelText;
            LifetimeCycleCount = ProductControlHistoryViewModel.EmptyLabelText;
            LastCleanCycleIsVisible = false;
            LastCleanCycle = stringProvider.GetString("last_clean_cycle") ?? "";
        }
        public void Initialize(string thingName)
        {
            // Only replaces the stored stream; activation subscribes to whichever stream is set at
            // that moment.
            CurrentDeviceObservable = _thingsService.ThingObservable(thingName);
        }
    }
}
