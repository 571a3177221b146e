/*
 * Backs a product history screen. It watches one device's stream and loads two things: a usage
 * chart for a week, month or year window, and lifetime totals for that device. It exposes the
 * results as bindable properties. The first device value triggers the first load. After that, the
 * navigation and mode commands move StartDate and reload the chart; the lifetime totals are
 * fetched at most once. Loading state goes to the app store as LoadingStarted and LoadingComplete
 * actions. Two retrieval flags make sure LoadingComplete follows the last fetch of a refresh.
 */
namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using Obroria.VeldeNex;
    using Obroria.Internationalization;
    using Obroria.MessageDefs;
    using Obroria.Models;
    using static Obroria.Models.HistoryСhart;
    using Obroria.Redux.Actions.Loading;
    using Obroria.RobotCore.Api.Client.Models;
    using Obroria.RobotCore.Content.Models;
    using Obroria.RobotCore.Devices;
    using Obroria.RobotCore.History;
    using Obroria.RobotCore.Models;
    using Obroria.RobotCore.Time;
    using Obroria.RobotCore.User;
    using Obroria.Ui.Landing;
    using Obroria.Ui.Models;
    using Obroria.Utils;
    using ReactiveUI;
    using StructuredLogging;
    using Xamarin.Forms;

    /// <summary>
    /// Holds the chart window (StartDate, EndDate, ChartMode), the anchor day used when switching
    /// modes, and the formatted labels a page binds to.
    /// </summary>
    public class MappingHistoryViewModel : ReactiveObject
    {
        #region Private Instance Fields

        /// <summary>
        /// Placeholder shown for the date range and lifetime labels whenever there is no value, or
        /// the value rounds to zero.
        /// </summary>
        private const string EmptyLabelText = "--";
        /// <summary>
        /// Model type passed to the product summary when the current device, or its product type,
        /// is not known yet.
        /// </summary>
        private const ModelType DefaultModel = ModelType.SpinWave2;

        private readonly IStringProvider _stringProvider;
        private readonly ICultureService _cultureService;
        private readonly IClock _clockService;
        private readonly IAppStore _appStore;
        private readonly IUserService _userService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductHistoryService _productHistoryService;
        private readonly IDateRangeService _dateRangeService;

        /// <summary>
        /// Set to true at the start of GetChartData rather than after it succeeds. Later device
        /// emissions therefore never start another automatic fetch, even if the first one threw.
        /// </summary>
        private bool _historyDataRetrieved;
        /// <summary>
        /// Set at the start of GetLifetimeData, so lifetime totals are requested once per instance.
        /// It also tells GetChartData whether it must send LoadingComplete itself.
        /// </summary>
        private bool _lifetimeDataRetrieved;

        /// <summary>
        /// Localized unit words loaded by SetPageStrings. Each pair is a plural and a singular
        /// form, picked by value in GetLifetimeData and SetLifeTimeDuration.
        /// </summary>
        private string _lifeTimeSessionsUnits;
        private string _lifeTimeSessionUnits;
        private string _lifeTimeDurationUnitsMinutes;
        private string _lifeTimeDurationUnitsMinute;
        private string _lifeTimeDurationUnitsHours;
        private string _lifeTimeDurationUnitsHour;

        #endregion
        /// <summary>
        /// Day the user last navigated to. OnChartModeChanged restores StartDate from it, so
        /// switching modes keeps the window near the same day instead of the snapped start of the
        /// old mode.
        /// </summary>
        public DateTime LastSelectedDay;

        public MappingHistoryViewModel(
            IStringProvider stringProvider,
            ICultureService cultureService,
            IClock clockService,
            IAppStore appStore,
            IThingsService thingsService,
            IProductController productController,
            IUserService userService,
            IXamarinFormsDevice xamarinFormsDevice,
            IProductHistoryService productHistoryService,
            IDateRangeService dateRangeService)
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _clockService = clockService;
            _appStore = appStore;
            _userService = userService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productHistoryService = productHistoryService;
            _dateRangeService = dateRangeService;

            // The page starts in the loading state at once; GetLifetimeData's LoadingComplete ends
            // it after the first device value has been handled.
            _appStore.Dispatch(new LoadingStarted());

            // Defaults must run before the device subscription can fire, because RefreshChartData
            // reads ChartMode, StartDate and the unit strings set here.
            SetChartDefaults();
            CreateChartCommands();

            // Rx Do only runs its action when something subscribes, so nothing is fetched until a
            // view subscribes to CurrentDeviceObservable.
            CurrentDeviceObservable =
                thingsService.ThingObservable(productController.thingName)
                    .Compact()
                    .Do(async device =>
                    {
                        // Every emitted device replaces CurrentDevice, but only the first one
                        // triggers a fetch, because the flag flips as soon as GetChartData starts.
                        CurrentDevice = device;

                        if (!_historyDataRetrieved)
                        {
                            await RefreshChartData();
                        }
                    });
        }

        #region Chart Commands

        /// <summary>
        /// Created in CreateChartCommands. Each runs an async handler that ends in
        /// RefreshChartData.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NextDateCommand;

        public ReactiveCommand<Unit, Unit> BackDateCommand;

        public ReactiveCommand<Unit, Unit> ChangeToWeekModeCommand;

        public ReactiveCommand<Unit, Unit> ChangeToMonthModeCommand;

        public ReactiveCommand<Unit, Unit> ChangeToYearModeCommand;

        #endregion

        #region Public Instance Properties

        /// <summary>
        /// Sequence of the device named by the product controller. Subscribing to it is what drives
        /// the first data load.
        /// </summary>
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; }

        /// <summary>
        /// Snapped end of the current window, derived from StartDate and ChartMode by the date
        /// range service on each chart fetch.
        /// </summary>
        public DateTime EndDate
        {
            get => _endDate;
            set => this.RaiseAndSetIfChanged(ref _endDate, value);
        }

        /// <summary>
        /// Start of the current window. Navigation moves it and GetChartData snaps it to the mode's
        /// boundary before querying.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set => this.RaiseAndSetIfChanged(ref _startDate, value);
        }

        public ChartMode ChartMode
        {
            get => _chartMode;
            set => this.RaiseAndSetIfChanged(ref _chartMode, value);
        }

        public List<HistoryChartDataPoint> DataPoints
        {
            get => _dataPoints;
            set => this.RaiseAndSetIfChanged(ref _dataPoints, value);
        }

        public List<ProductHistoryMonth> HistoryItemsListView
        {
            get => _historyItemsListView;
            set => this.RaiseAndSetIfChanged(ref _historyItemsListView, value);
        }

        public DurableDataCarouselItem ProductSummary
        {
            get => _productSummary;
            set => this.RaiseAndSetIfChanged(ref _productSummary, value);
        }

        public ConnectedDevice CurrentDevice
        {
            get => _currentDevice;
            set => this.RaiseAndSetIfChanged(ref _currentDevice, value);
        }

        public string CurrentDateRange
        {
            get => _currentDateRange;
            set => this.RaiseAndSetIfChanged(ref _currentDateRange, value);
        }

        public string LifeTimeDuration
        {
            get => _lifeTimeDuration;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeDuration, value);
        }

        public string LifeTimeDistance
        {
            get => _lifeTimeDistance;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeDistance, value);
        }

        /// <summary>
        /// Lifetime session count with its unit word, or the placeholder when the count is missing
        /// or zero.
        /// </summary>
        public string LifeTimeCleans
        {
            get => _lifeTimeSessions;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeSessions, value);
        }

        /// <summary>
        /// The three button colours are kept so that only the active mode's button is white; see
        /// SetTextColorByChartMode.
        /// </summary>
        public Color WeekButtonTextColor
        {
            get => _weekButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _weekButtonTextColor, value);
        }

        public Color MonthButtonTextColor
        {
            get => _monthButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _monthButtonTextColor, value);
        }

        public Color YearButtonTextColor
        {
            get => _yearButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _yearButtonTextColor, value);
        }

        public bool HasHistoryChartError
        {
            get => _hasHistoryChartError;
            set => this.RaiseAndSetIfChanged(ref _hasHistoryChartError, value);
        }

        /// <summary>
        /// 1 after a successful fetch and 0.2 after a failed one, dimming the chart behind the
        /// error state.
        /// </summary>
        public float HistoryChartOpacity
        {
            get => _historyChartOpacity;
            set => this.RaiseAndSetIfChanged(ref _historyChartOpacity, value);
        }

        /// <summary>
        /// Top of the Y axis. It starts at 90 with a step of 30, the same 3 × 30 scale
        /// PopulateHistoryChartData resets to before it looks at the data.
        /// </summary>
        public double ChartYAxisMaxValue
        {
            get => _chartYAxisMaxValue;
            set => this.RaiseAndSetIfChanged(ref _chartYAxisMaxValue, value);
        }

        public double ChartYAxisIncrementInterval
        {
            get => _chartYAxisIncrementInterval;
            set => this.RaiseAndSetIfChanged(ref _chartYAxisIncrementInterval, value);
        }

        /// <summary>
        /// Spacing of X-axis labels: 7 in month mode so about one label per week shows, and 1
        /// otherwise.
        /// </summary>
        public double ChartXAxisInterval
        {
            get => _chartXAxisInterval;
            set => this.RaiseAndSetIfChanged(ref _chartXAxisInterval, value);
        }

        /// <summary>
        /// Set only by PopulateHistoryChartData: true when the device result has no per-day
        /// entries.
        /// </summary>
        public bool ShowNoRunDataView
        {
            get => _showNoRunDataView;
            set => this.RaiseAndSetIfChanged(ref _showNoRunDataView, value);
        }

        #endregion

        #region Private Instance Properties

        private string _currentDateRange = EmptyLabelText;
        private Color _weekButtonTextColor = Color.White;
        private Color _monthButtonTextColor = ObroriaColor.InactiveWhite;
        private Color _yearButtonTextColor = ObroriaColor.InactiveWhite;
        private float _historyChartOpacity = 1f;
        private double _chartYAxisMaxValue = 90.0;
        private double _chartYAxisIncrementInterval = 30.0;
        private double _chartXAxisInterval = 1.0;
        private DateTime _endDate;
        private DateTime _startDate;
        private ChartMode _chartMode;
        private List<HistoryChartDataPoint> _dataPoints;
        private List<ProductHistoryMonth> _historyItemsListView;
        private DurableDataCarouselItem _productSummary;
        private ConnectedDevice _currentDevice;
        private string _lifeTimeDuration;
        private string _lifeTimeDistance;
        private string _lifeTimeSessions;
        private bool _hasHistoryChartError;
        private bool _showNoRunDataView;

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Resets the page to an empty week view anchored on the current clock time. It loads the
        /// unit strings before anything formats with them.
        /// </summary>
        private void SetChartDefaults()
        {
            _historyDataRetrieved = false;

            HistoryItemsListView = new List<ProductHistoryMonth>();
            DataPoints = new List<HistoryChartDataPoint>();

            // StartDate, EndDate and the anchor all start at the same instant; GetChartData later
            // snaps StartDate to the start of its week.
            StartDate = EndDate = LastSelectedDay = _clockService.Now;
            ChartMode = ChartMode.WEEK;

            SetPageStrings();
            ClearLifeTimeStats();
            // No device is known yet at this point, so the summary gets null names, the default
            // model and zero totals.
            SetProductSummary();
            SetTextColorByChartMode();
        }

        /// <summary>
        /// Navigation passes a direction to the date range service; mode commands go through
        /// OnChartModeChanged, which ignores the mode already shown.
        /// </summary>
        private void CreateChartCommands()
        {
            BackDateCommand = ReactiveCommand.CreateFromTask(() => OnChartNavigation(ChartDirection.PREVIOUS));
            NextDateCommand = ReactiveCommand.CreateFromTask(() => OnChartNavigation(ChartDirection.NEXT));
            ChangeToWeekModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.WEEK));
            ChangeToMonthModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.MONTH));
            ChangeToYearModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.YEAR));
        }

        /// <summary>
        /// Always reloads the chart, then the lifetime totals only the first time. This order
        /// matters for loading state: on the first pass GetChartData skips LoadingComplete and
        /// GetLifetimeData sends it.
        /// </summary>
        private async Task RefreshChartData()
        {
            _appStore.Dispatch(new LoadingStarted());
            await GetChartData();

            if (!_lifetimeDataRetrieved)
            {
                await GetLifetimeData();
            }
        }

        /// <summary>
        /// Snaps the window to the mode, queries the history service for the one device, and fills
        /// the summary and chart. Any exception in the fetch or processing is logged and turns the
        /// chart into its error state.
        /// </summary>
        private async Task GetChartData()
        {
            _historyDataRetrieved = true;
            // Cleared first, so a device list whose first entry is null leaves an empty chart
            // instead of the previous window's bars.
            DataPoints = new List<HistoryChartDataPoint>();
            
            // Year mode snaps only to the first day of StartDate's month, so a year window starts
            // at whatever month the user is on. For example, July 2023 covers July 2023 to June
            // 2024.
            if (ChartMode == ChartMode.YEAR)
            {
                StartDate = DateUtils.GetStartOfMonth(StartDate);
            }
            else
            {
                StartDate = _dateRangeService.FormatStartDate(ChartMode, StartDate);
            }

            // The end is derived from the already-snapped start, so both bounds describe the same
            // window.
            EndDate = _dateRangeService.FormatEndDate(ChartMode, StartDate);

            try
            {
                // The service takes a list of thing names; only the current device is requested.
                // If CurrentDevice is null, this throws inside the try and takes the error branch.
                List<string> thingNames = new List<string>
                {
                    CurrentDevice.ThingName
                };

                var productCleanHistoryResult =
                    await _productHistoryService.GetProductCleanHistoryResult(thingNames, StartDate, EndDate);

                if (productCleanHistoryResult?.DevicesList?.Any() == true)
                {
                    var result = productCleanHistoryResult.DevicesList.FirstOrDefault();

                    if (result != null)
                    {
                        // Each measurement is looked up by key. A missing key, or a null
                        // Measurements list, falls back to 0.0 in the summary call below.
                        var cleanCount = result.Measurements?.FirstOrDefault(measurement =>
                            measurement.Key == MeasurementType.CleanCount);

                        var duration = result.Measurements?.FirstOrDefault(measurement =>
                            measurement.Key == MeasurementType.DurationMinutes);

                        var distance = result.Measurements?.FirstOrDefault(measurement =>
                            measurement.Key == MeasurementType.DistanceFeet);

                        SetProductSummary(duration?.Value ?? 0.0, distance?.Value ?? 0.0, cleanCount?.Value ?? 0.0);
                        PopulateHistoryChartData(result);
                    }
                }
                else
                {
                    // With no devices in the result, the summary is reset to zeros and the chart
                    // gets zero-height bars for every slot of the mode.
                    SetProductSummary();
                    DataPoints = GetEmptyChartData();
                }

                ChartXAxisInterval = ChartMode == ChartMode.MONTH ? 7 : 1;
                HasHistoryChartError = false;
                HistoryChartOpacity = 1f;
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Unable to retrieve history chart data: {e}", StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown);
                HasHistoryChartError = true;
                HistoryChartOpacity = 0.2f;
            }

            // The label is rebuilt even after an error, so it always matches the snapped
            // StartDate.
            SetCurrentDateRangeLabel();

            // On the first load the lifetime fetch has not run yet and will send LoadingComplete
            // itself; on later refreshes it is sent here.
            if (_lifetimeDataRetrieved)
                _appStore.Dispatch(new LoadingComplete());
        }

        /// <summary>
        /// Formats the header from StartDate and ChartMode. Week mode assumes a seven-day window
        /// ending six days after the start.
        /// </summary>
        public void SetCurrentDateRangeLabel()
        {
            switch (ChartMode)
            {
                case ChartMode.WEEK:
                    var currentWeekEndDate = StartDate.AddDays(6);

                    // Within one month the month name appears once, as in "<MON> 3 - 9". When the
                    // week crosses months, both names appear, as in "<MON> 29 - <MON> 4".
                    if (StartDate.Month == currentWeekEndDate.Month)
                    {
                        CurrentDateRange = (DateUtils.GetShortenedMonthName(_cultureService, StartDate).ToUpper() + " " +
                                            StartDate.Day + " - " + currentWeekEndDate.Day);
                    }
                    else
                    {
                        CurrentDateRange = (DateUtils.GetShortenedMonthName(_cultureService, StartDate).ToUpper() + " " +
                                            StartDate.Day + " - " +
                                            DateUtils.GetShortenedMonthName(_cultureService, currentWeekEndDate).ToUpper() + " " +
                                            currentWeekEndDate.Day);
                    }

                    break;
                case ChartMode.MONTH:
                    CurrentDateRange = DateUtils.GetMonthName(_cultureService, StartDate).ToUpper();
                    break;
                case ChartMode.YEAR:
                    // A year window spans two calendar years, so a start in 2023 gives "2023 -
                    // 2024".
                    CurrentDateRange = (StartDate.Year + " - " + (StartDate.Year + 1));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Requests lifetime totals for the current device and formats duration, distance and
        /// session count. Failures are only logged, which leaves the labels at the placeholder set
        /// by ClearLifeTimeStats.
        /// </summary>
        private async Task GetLifetimeData()
        {
            _lifetimeDataRetrieved = true;

            try
            {
                List<string> thingNames = new List<string>
                {
                    CurrentDevice.ThingName
                };

                var productsLifetimeResult =
                    await _productHistoryService.GetProductLifetimeResult(thingNames);

                if (productsLifetimeResult?.DevicesList?.Any() == true)
                {
                    var deviceLifetimeData =
                        productsLifetimeResult.DevicesList.FirstOrDefault();

                    if (deviceLifetimeData?.LifeTimeData != null)
                    {
                        // A null duration or distance becomes 0, which both formatters turn into
                        // the placeholder.
                        SetLifeTimeDuration(deviceLifetimeData.LifeTimeData.DurationMinutes.GetValueOrDefault());
                        SetLifeTimeDistance(deviceLifetimeData.LifeTimeData.DistanceFeet.GetValueOrDefault());

                        // The singular unit word is used only for a count of exactly 1; null and
                        // every other count take the plural.
                        string cleanSessionsUnits =
                            deviceLifetimeData.LifeTimeData.CleanCount.HasValue &&
                            deviceLifetimeData.LifeTimeData.CleanCount.Value == 1
                            ? _lifeTimeSessionUnits
                            : _lifeTimeSessionsUnits;

                        // A null or zero count shows the placeholder. Otherwise the nullable count
                        // is interpolated, which prints its value, for example "5 <sessions>".
                        LifeTimeCleans =
                            deviceLifetimeData.LifeTimeData.CleanCount.HasValue &&
                            deviceLifetimeData.LifeTimeData.CleanCount.Value != 0
                                ? $"{deviceLifetimeData.LifeTimeData.CleanCount} {cleanSessionsUnits}"
                                : EmptyLabelText;
                    }
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Unable to retrieve lifetime history data: {e}", StructuredLog.SLogProductFamily.Unknown,
                    StructuredLog.SLogSubComponent.Unknown,
                    StructuredLog.SLogCode.Unknown);
            }

            // Sent even when the fetch failed, so the loading state started by RefreshChartData
            // always ends.
            _appStore.Dispatch(new LoadingComplete());
        }

        /// <summary>
        /// Rebuilds the carousel item from the current device and the given totals. Called with no
        /// arguments, it shows zeros.
        /// </summary>
        private void SetProductSummary(double duration = 0.0, double distance = 0.0, double cleanCount = 0.0)
        {
            ProductSummary = new DurableDataCarouselItem(
                CurrentDevice?.ThingName,
                CurrentDevice?.Name,
                CurrentDevice?.ProductType?.ModelType ?? DefaultModel,
                duration,
                distance,
                cleanCount,
                _userService.UnitsOfMeasure,
                _stringProvider,
                _xamarinFormsDevice);
        }

        /// <summary>
        /// Does nothing when the requested mode is already active; otherwise it re-anchors on
        /// LastSelectedDay, recolours the buttons and reloads.
        /// </summary>
        private async Task OnChartModeChanged(ChartMode targetMode)
        {
            if (ChartMode != targetMode)
            {
                ChartMode = targetMode;
                StartDate = LastSelectedDay;
                SetTextColorByChartMode();

                await RefreshChartData();
            }
        }

        /// <summary>
        /// The date range service computes the next or previous window start. The result also
        /// becomes the anchor for later mode switches.
        /// </summary>
        private async Task OnChartNavigation(ChartDirection targetDirection)
        {
            StartDate = _dateRangeService.GetNavigationStartDate(ChartMode, StartDate, targetDirection);
            LastSelectedDay = StartDate;
            await RefreshChartData();
        }
        
        private void ClearLifeTimeStats()
        {
            LifeTimeDuration = LifeTimeDistance = LifeTimeCleans = EmptyLabelText;
        }

        /// <summary>
        /// Exactly one of the three buttons ends up white, the one matching ChartMode; the others
        /// use the inactive colour.
        /// </summary>
        private void SetTextColorByChartMode()
        {
            WeekButtonTextColor = ChartMode == ChartMode.WEEK
                ? Color.White
                : ObroriaColor.InactiveWhite;
            MonthButtonTextColor = ChartMode == ChartMode.MONTH
                ? Color.White
                : ObroriaColor.InactiveWhite;
            YearButtonTextColor = ChartMode == ChartMode.YEAR
                ? Color.White
                : ObroriaColor.InactiveWhite;
        }
        
        /// <summary>
        /// Builds one zero-height bar per slot of the current mode: 7 for a week, the month's day
        /// count for a month, and 12 for a year. Each bar's MaxHeight is the current Y-axis
        /// maximum.
        /// </summary>
        private List<HistoryChartDataPoint> GetEmptyChartData()
        {
            var newDataPoints = new List<HistoryChartDataPoint>();

            switch (ChartMode)
            {
                case ChartMode.WEEK:
                    for (int i = 0; i < 7; i++)
                    {
                        string dayOfWeekName = DateUtils.GetShortDayOfWeekName(_stringProvider, i);
                        newDataPoints.Add(new HistoryChartDataPoint
                        {
                            Day = dayOfWeekName,
                            Height = 0,
                            MaxHeight = ChartYAxisMaxValue
                        });
                    }

                    break;
                case ChartMode.MONTH:
                    // The day count comes from StartDate's own month, so February 2024 gives 29
                    // slots labelled "1" to "29".
                    for (int i = 1; i <= DateTime.DaysInMonth(StartDate.Year, StartDate.Month); i++)
                    {
                        newDataPoints.Add(new HistoryChartDataPoint
                        {
                            Day = i.ToString(),
                            Height = 0,
                            MaxHeight = ChartYAxisMaxValue
                        });
                    }

                    break;
                case ChartMode.YEAR:
                    for (int i = 0; i < 12; i++)
                    {
                        // Year labels start at StartDate's month and run for twelve months,
                        // matching the positions computed in PopulateHistoryChartData.
                        var monthName = DateUtils.GetShortenedMonthName(_cultureService, StartDate.AddMonths(i));

                        newDataPoints.Add(new HistoryChartDataPoint
                        {
                            Day = monthName,
                            Height = 0,
                            MaxHeight = ChartYAxisMaxValue
                        });
                    }

                    break;
                default:
                    break;
            }

            return newDataPoints;
        }

        /// <summary>
        /// Turns the per-day history into chart bars and a month-grouped list. It then rescales the
        /// Y axis to the largest bar, rounded up to a multiple of 15 and split into three steps.
        /// </summary>
        private void PopulateHistoryChartData(DeviceHistory newDeviceHistory)
        {
            var historyItems = new List<ProductHistoryMonth>();
            const int chartStepCount = 3;
            const int chartInterval = 30;
            const int chartRoundingStep = 15;

            // Default scale of 90 with a 30 step, kept when no bar ends up above zero.
            ChartYAxisMaxValue = chartInterval * chartStepCount;
            ChartYAxisIncrementInterval = chartInterval;

            var dataPoints = GetEmptyChartData();
            int chartMaxValue = 0;

            if (newDeviceHistory.Days?.Any() == true)
            {
                ShowNoRunDataView = false;

                foreach (var dataPoint in newDeviceHistory.Days)
                {
                    int xAxisValuePosition = 0;
                    // A null value counts as 0; others are rounded to whole units before being
                    // added to bars, so 12.6 becomes 13.
                    int dataPointRunTime = (int) Math.Round((dataPoint.Value ?? 0), 0);
                    string monthName = DateUtils.GetMonthName(_cultureService, dataPoint.Date);
                    string dayOfMonth = DateUtils.GetFormattedDay(_cultureService, dataPoint.Date);
                    var cleaningCommand = new List<CleaningCommand>();

                    var newCleanDate = new ProductHistoryDay(dayOfMonth, cleaningCommand, _appStore)
                    {
                        RunTime = dataPointRunTime,
                    };

                    // Days are grouped under their month name. A group is created only when no
                    // group with that name exists yet, so Single finds exactly one.
                    if (historyItems.Any(x => x.Month.Equals(monthName)))
                    {
                        historyItems.Single(x => x.Month.Equals(monthName)).CleanDates.Add(newCleanDate);
                    }
                    else
                    {
                        historyItems.Add(new ProductHistoryMonth(monthName,
                            new List<ProductHistoryDay> {newCleanDate}));
                    }

                    switch (ChartMode)
                    {
                        case ChartMode.WEEK:
                            // DayOfWeek runs from Sunday = 0 to Saturday = 6, which is used
                            // directly as the bar index.
                            xAxisValuePosition = (int) dataPoint.Date.DayOfWeek;

                            break;
                        case ChartMode.MONTH:
                            // Day 1 maps to index 0. Any index past the last slot is dropped by
                            // the bounds check below.
                            xAxisValuePosition = dataPoint.Date.Day - 1;

                            break;
                        case ChartMode.YEAR:
                            // StartDate's own month in its own year goes to slot 0. The same month
                            // in another year, the thirteenth month of the span, is added to the
                            // last slot.
                            var currentMonth = StartDate.Month;
                            var currentYear = StartDate.Year;

                            if (currentMonth.Equals(dataPoint.Date.Month) && currentYear.Equals(dataPoint.Date.Year))
                            {
                                xAxisValuePosition = 0;
                            }
                            else if (currentMonth.Equals(dataPoint.Date.Month) && !currentYear.Equals(dataPoint.Date.Year))
                            {
                                xAxisValuePosition = dataPoints.Count - 1;
                            }
                            else
                            {
                                // Other months are offset from the start month. With a May start,
                                // August gives 12 - 5 + 8 = 15, minus 12 = 3, and February of the
                                // next year gives 12 - 5 + 2 = 9.
                                xAxisValuePosition = 12 - StartDate.Month + dataPoint.Date.Month;
                                if (xAxisValuePosition > 12)
                                {
                                    xAxisValuePosition -= 12;
                                }
                            }

                            break;
                    }

                    // Positions outside the bar list are skipped instead of throwing. Several days
                    // in one slot add up, and the running maximum tracks the tallest total.
                    if (!(dataPoints.Count <= xAxisValuePosition))
                    {
                        dataPoints[xAxisValuePosition].Height += dataPointRunTime;

                        if (dataPoints[xAxisValuePosition].Height > chartMaxValue)
                        {
                            chartMaxValue = dataPoints[xAxisValuePosition].Height;
                        }
                    }
                }

                if (chartMaxValue > 0)
                {
                    // Rounds the tallest bar up to a multiple of 15. For 47: 47 % 15 = 2, so the
                    // divisor is 3 + 1 = 4, the maximum is 60 and each of the three steps is 20.
                    // For 45 the result stays 45 with steps of 15.
                    bool hasRemainder = (chartMaxValue % chartRoundingStep) > 0;
                    int divisor = chartMaxValue / chartRoundingStep + (hasRemainder ? 1 : 0);

                    chartMaxValue = chartRoundingStep * divisor;
                    ChartYAxisIncrementInterval = chartMaxValue / chartStepCount;
                    ChartYAxisMaxValue = chartMaxValue;

                    foreach (var chartData in dataPoints)
                    {
                        // MaxHeight becomes the space left above each bar under the new maximum; a
                        // bar of 20 under 60 gets 40.
                        chartData.MaxHeight = ChartYAxisMaxValue - chartData.Height;
                    }
                }
            }
            else
            {
                ShowNoRunDataView = true;
            }

            DataPoints = dataPoints;
            HistoryItemsListView = historyItems;
            this.RaisePropertyChanged(nameof(HistoryItemsListView));
        }

        /// <summary>
        /// Formats lifetime minutes. Zero shows the placeholder; whole hours show as a plain
        /// number; other values of an hour or more show as hours to one decimal; anything under an
        /// hour shows as rounded minutes.
        /// </summary>
        private void SetLifeTimeDuration(double time)
        {
            if (time.Equals(0))
            {
                LifeTimeDuration = EmptyLabelText;
            }
            else if (time >= 60 && time % 60 == 0)
            {
                // An exact multiple of 60 divides to a whole number, so 120 gives "2"; the string
                // "1" picks the singular word.
                var hours = (time / 60).ToString();
                string lifeTimeHoursUnits = hours.Equals("1") ? _lifeTimeDurationUnitsHour : _lifeTimeDurationUnitsHours;

                LifeTimeDuration = hours + " " + lifeTimeHoursUnits;
            }
            else if (time >= 60)
            {
                // For example, 90 becomes 1.5 hours, and 61 rounds to 1.0, which equals 1 and so
                // takes the singular hour word.
                var hoursTotal = Math.Round(time / 60, 1);
                string lifeTimeHoursUnits =
                    hoursTotal.Equals(1) ? _lifeTimeDurationUnitsHour : _lifeTimeDurationUnitsHours;

                LifeTimeDuration = hoursTotal.Equals(0)
                    ? EmptyLabelText
                    : $"{hoursTotal} {lifeTimeHoursUnits}";
            }
            else
            {
                // Math.Round uses banker's rounding, so 0.5 rounds to 0 and shows the placeholder,
                // while 59.6 rounds to 60 and is still shown as "60 <minutes>".
                var minutesTotal = Math.Round(time, 0);
                string lifeTimeMinutesUnits = minutesTotal.Equals(1)
                    ? _lifeTimeDurationUnitsMinute
                    : _lifeTimeDurationUnitsMinutes;

                LifeTimeDuration = minutesTotal.Equals(0)
                    ? EmptyLabelText
                    : $"{minutesTotal} {lifeTimeMinutesUnits}";
            }
        }

        /// <summary>
        /// Formats lifetime distance in the user's unit system: zero shows the placeholder, metric
        /// converts feet to meters first, and imperial formats the feet directly.
        /// </summary>
        private void SetLifeTimeDistance(double distanceFeet)
        {
            UnitsOfMeasure unitsOfMeasure = _userService.UnitsOfMeasure;

            if (distanceFeet.Equals(0))
            {
                LifeTimeDistance = EmptyLabelText;
            }
            else if (unitsOfMeasure == UnitsOfMeasure.Metric)
            {
                var distanceMeters = UnitConversionUtils.ConvertFeetToMeters(distanceFeet);

                LifeTimeDistance =
                    UnitConversionUtils.GetMetricDistance(distanceMeters) + " " +
                    UnitConversionUtils.GetMetricDistanceUnitsLabel(_stringProvider, distanceMeters);
            }
            else
            {
                LifeTimeDistance =
                    UnitConversionUtils.GetImperialDistance(distanceFeet) + " " +
                    UnitConversionUtils.GetImperialDistanceUnitsLabel(_stringProvider, distanceFeet);
            }
        }

        /// <summary>
        /// Loads the singular and plural unit words once per instance. GetLifetimeData and
        /// SetLifeTimeDuration read these fields instead of looking them up again.
        /// </summary>
        private void SetPageStrings()
        {
            _lifeTimeSessionsUnits = _stringProvider.GetString("history_chart_lifetime_sessions_units");
            _lifeTimeSessionUnits = _stringProvider.GetString("history_chart_lifetime_session_units");
            _lifeTimeDurationUnitsMinutes =
                _stringProvider.GetString("history_chart_lifetime_duration_units_minutes");
            _lifeTimeDurationUnitsMinute =
                _stringProvider.GetString("history_chart_lifetime_duration_units_minute");
            _lifeTimeDurationUnitsHours =
                _stringProvider.GetString("history_chart_lifetime_duration_units_hours");
            _lifeTimeDurationUnitsHour =
                _stringProvider.GetString("history_chart_lifetime_duration_units_hour");
        }

        #endregion
    }
}
