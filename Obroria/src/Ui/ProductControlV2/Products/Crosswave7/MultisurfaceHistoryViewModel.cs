/*
 * Backs a device history screen. It shows a bar chart of run data for a week, month or year
 * window, plus lifetime totals for one connected device. The constructor dispatches
 * LoadingStarted, sets defaults and builds the commands. It then combines the device stream with
 * the refreshChartData subject, which ViewAppearing feeds, so the first non-null device seen while
 * the view is appearing triggers RefreshChartData. That runs GetChartData for the window and
 * GetLifetimeData once; whichever finishes last dispatches LoadingComplete. Navigation and mode
 * commands move StartDate and fetch again. The Rx pipeline is lazy, so nothing loads until
 * something subscribes to CurrentDeviceObservable.
 */
using System;
using ReactiveUI;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.Utils;
using System.Threading.Tasks;
using Obroria.Redux.Actions.Loading;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Obroria.Ui.Models;
using Obroria.VeldeNex;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Time;
using StructuredLogging;
using Xamarin.Forms;
using Obroria.Models;
using static Obroria.Models.HistoryСhart;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Internationalization;
using Obroria.RobotCore.Models;
using ConnectedDevice = Obroria.RobotCore.Models.ConnectedDevice;
using Day = Obroria.RobotCore.Api.Client.Models.Day;
using Measurement = Obroria.RobotCore.Api.Client.Models.Measurement;

namespace Obroria.Ui.ProductControlV2.Products.Crosswave7
{
    public class MultisurfaceHistoryViewModel : ReactiveObject
    {
        private const string EmptyLabelText = "--";
        private bool _historyDataRetrieved;
        private bool _lifetimeDataRetrieved;
        /// <summary>
        /// Starts at false so CombineLatest can emit as soon as the first device arrives, taking
        /// the no-refresh branch until ViewAppearing pushes true.
        /// </summary>
        private readonly BehaviorSubject<bool> refreshChartData = new BehaviorSubject<bool>(false);
        private string _lifeTimeSessionsUnits;
        private string _lifeTimeSessionUnits;
        private string _lifeTimeDurationUnitsMinutes;
        private string _lifeTimeDurationUnitsMinute;
        private string _lifeTimeDurationUnitsHours;
        private string _lifeTimeDurationUnitsHour;
        /// <summary>
        /// Anchor date that a mode switch resets StartDate to; it starts as the clock's current
        /// time and follows every navigation step.
        /// </summary>
        public DateTimeOffset LastSelectedDay;
        private readonly IStringProvider _stringProvider;
        private readonly ICultureService _cultureService;
        private readonly IClock _clockService;
        private readonly IAppStore _appStore;
        private readonly IProductHistoryService _productHistoryService;
        private readonly IDateRangeService _dateRangeService;
        public ReactiveCommand<Unit, Unit> NextDateCommand;
        public ReactiveCommand<Unit, Unit> BackDateCommand;
        public ReactiveCommand<Unit, Unit> ChangeToWeekModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToMonthModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToYearModeCommand;
        /// <summary>
        /// Each emission is a Task that completes with the device once any triggered refresh has
        /// finished.
        /// </summary>
        public IObservable<Task<ConnectedDevice>> CurrentDeviceObservable { get; }
        private DateTimeOffset _endDate;

        public DateTimeOffset EndDate
        {
            get => _endDate;
            set => this.RaiseAndSetIfChanged(ref _endDate, value);
        }
        private DateTimeOffset _startDate;

        public DateTimeOffset StartDate
        {
            get => _startDate;
            set => this.RaiseAndSetIfChanged(ref _startDate, value);
        }
        private ChartMode _chartMode;

        public ChartMode ChartMode
        {
            get => _chartMode;
            set => this.RaiseAndSetIfChanged(ref _chartMode, value);
        }
        private List<HistoryChartDataPoint> _dataPoints;

        public List<HistoryChartDataPoint> DataPoints
        {
            get => _dataPoints;
            set => this.RaiseAndSetIfChanged(ref _dataPoints, value);
        }
        private string _lifeTimeSessions;

        /// <summary>
        /// Holds the formatted lifetime clean count with its unit, or "--" when the count is
        /// missing or zero.
        /// </summary>
        public string LifeTimeCleans
        {
            get => _lifeTimeSessions;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeSessions, value);
        }
        private ConnectedDevice _currentDevice;

        public ConnectedDevice CurrentDevice
        {
            get => _currentDevice;
            set => this.RaiseAndSetIfChanged(ref _currentDevice, value);
        }
        private string _currentDateRange = EmptyLabelText;

        public string CurrentDateRange
        {
            get => _currentDateRange;
            set => this.RaiseAndSetIfChanged(ref _currentDateRange, value);
        }
        private string _lifeTimeDuration;

        public string LifeTimeDuration
        {
            get => _lifeTimeDuration;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeDuration, value);
        }
        private Color _weekButtonTextColor = Color.White;

        public Color WeekButtonTextColor
        {
            get => _weekButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _weekButtonTextColor, value);
        }
        private Color _monthButtonTextColor = ObroriaColor.InactiveWhite;

        public Color MonthButtonTextColor
        {
            get => _monthButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _monthButtonTextColor, value);
        }
        private Color _yearButtonTextColor = ObroriaColor.InactiveWhite;

        public Color YearButtonTextColor
        {
            get => _yearButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _yearButtonTextColor, value);
        }
        private bool _hasHistoryChartError;

        public bool HasHistoryChartError
        {
            get => _hasHistoryChartError;
            set => this.RaiseAndSetIfChanged(ref _hasHistoryChartError, value);
        }
        private float _historyChartOpacity = 1;

        public float HistoryChartOpacity
        {
            get => _historyChartOpacity;
            set => this.RaiseAndSetIfChanged(ref _historyChartOpacity, value);
        }
        /// <summary>
        /// Default axis of 90 split into intervals of 30; PopulateHistoryChartData resets to these
        /// before scaling to the data.
        /// </summary>
        private double _chartYAxisMaxValue = 90;

        public double ChartYAxisMaxValue
        {
            get => _chartYAxisMaxValue;
            set => this.RaiseAndSetIfChanged(ref _chartYAxisMaxValue, value);
        }
        private double _chartYAxisIncrementInterval = 30;

        public double ChartYAxisIncrementInterval
        {
            get => _chartYAxisIncrementInterval;
            set => this.RaiseAndSetIfChanged(ref _chartYAxisIncrementInterval, value);
        }
        /// <summary>
        /// Set to 7 in month mode by GetChartData, so month charts label every seventh day;
        /// otherwise 1.
        /// </summary>
        private double _chartXAxisInterval = 1;

        public double ChartXAxisInterval
        {
            get => _chartXAxisInterval;
            set => this.RaiseAndSetIfChanged(ref _chartXAxisInterval, value);
        }
        private bool _showNoRunDataView;

        public bool ShowNoRunDataView
        {
            get => _showNoRunDataView;
            set => this.RaiseAndSetIfChanged(ref _showNoRunDataView, value);
        }
        private bool _viewAppearing;

        public bool ViewAppearing
        {
            get => _viewAppearing;
            set
            {
                // A refresh is requested only when the view appears and history has not been
                // fetched yet. OnNext runs before RaiseAndSetIfChanged, so the subject fires even
                // when the value is unchanged; pushing false makes the pipeline dispatch
                // LoadingComplete.
                var refreshChart = value && !_historyDataRetrieved;
                refreshChartData.OnNext(refreshChart);
                this.RaiseAndSetIfChanged(ref _viewAppearing, value);
            }
        }

        public MultisurfaceHistoryViewModel(IStringProvider stringProvider, ICultureService cultureService, IClock clockService, IAppStore appStore, IThingsService thingsService, IProductController productController, IProductHistoryService productHistoryService, IDateRangeService dateRangeService)
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _clockService = clockService;
            _appStore = appStore;
            _productHistoryService = productHistoryService;
            _dateRangeService = dateRangeService;

            // Every LoadingStarted must be matched by a LoadingComplete, which comes from the
            // pipeline's else branch or from the fetch methods.
            _appStore.Dispatch(new LoadingStarted());

            // Defaults must be set before commands can run, because the commands read ChartMode,
            // StartDate and LastSelectedDay.
            SetChartDefaults();
            CreateChartCommands();

            CurrentDeviceObservable = 
                thingsService.ThingObservable(productController.thingName).Compact()
                    .CombineLatest(refreshChartData.AsObservable(), async (device, isRefreshing) =>
                    {
                        CurrentDevice = device;

                        // Once GetChartData has set _historyDataRetrieved, later device or
                        // appearance emissions only complete loading; further fetches come from
                        // the commands.
                        if (!_historyDataRetrieved & isRefreshing && CurrentDevice != null)
                        {
                            await RefreshChartData();
                        }
                        else
                        {
                            _appStore.Dispatch(new LoadingComplete());
                        }

                        return device;
                    });
        }

        private void SetChartDefaults()
        {
            _historyDataRetrieved = false;
            DataPoints = new List<HistoryChartDataPoint>();

            // StartDate equals EndDate here; GetChartData later snaps both to the window of the
            // current mode.
            EndDate = LastSelectedDay = (DateTimeOffset)_clockService.Now;
            StartDate = EndDate;
            ChartMode = ChartMode.WEEK;

            // Unit strings are cached here and must exist before GetLifetimeData formats the
            // lifetime values.
            SetPageStrings();
            ClearLifeTimeStats();
            SetTextColorByChartMode();
        }

        private void CreateChartCommands()
        {
            // Each command wraps an async handler that updates the dates or mode and then calls
            // RefreshChartData.
            BackDateCommand = ReactiveCommand.CreateFromTask(() => OnChartNavigation(ChartDirection.PREVIOUS));
            NextDateCommand = ReactiveCommand.CreateFromTask(() => OnChartNavigation(ChartDirection.NEXT));
            ChangeToWeekModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.WEEK));
            ChangeToMonthModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.MONTH));
            ChangeToYearModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.YEAR));
        }

        private async Task RefreshChartData()
        {
            _appStore.Dispatch(new LoadingStarted());

            // Chart data is fetched first. GetChartData completes loading only if lifetime data
            // was already fetched; otherwise GetLifetimeData does. Either way, each refresh ends
            // with one LoadingComplete.
            await GetChartData();

            if (!_lifetimeDataRetrieved)
                await GetLifetimeData();
        }
        
        private async Task GetChartData()
        {
            // Set before the await so emissions arriving during the fetch do not start a second
            // load; it stays true even if the fetch fails.
            _historyDataRetrieved = true;

            DataPoints = new List<HistoryChartDataPoint>();
            // The start is snapped for the mode first, and the end is derived from that snapped
            // start, so these two lines must stay in this order.
            StartDate = _dateRangeService.FormatStartDateOffset(ChartMode, StartDate.LocalDateTime);
            EndDate = _dateRangeService.FormatEndDateOffset(ChartMode, StartDate.LocalDateTime);

            try
            {
                // Asks for history of this single device only, converting the window bounds to
                // UTC.
                var deviceHistoryResult = await _productHistoryService.GetProductCleanHistoryResult(new List<string>() { CurrentDevice.ThingName }, StartDate.UtcDateTime, EndDate.UtcDateTime);

                // A null or empty device list gives zero-height bars. A list whose first entry is
                // null leaves DataPoints as the empty list set above.
                if (deviceHistoryResult?.DevicesList != null && deviceHistoryResult.DevicesList.Any())
                {
                    var newDeviceHistory = deviceHistoryResult.DevicesList.FirstOrDefault();
                    if (newDeviceHistory != null)
                    {
                        PopulateHistoryChartData(newDeviceHistory);
                    }
                }
                else
                {
                    DataPoints = GetEmptyChartData();
                }

                ChartXAxisInterval = ChartMode == ChartMode.MONTH ? 7 : 1;
                HasHistoryChartError = false;
                HistoryChartOpacity = 1;
            }
            catch (Exception ex)
            {
                // On failure the chart is flagged as errored and dimmed to 0.2 opacity, keeping
                // the empty DataPoints list.
                StructuredLogger.Error($"Unable to retrieve history chart data: {ex}");
                HasHistoryChartError = true;
                HistoryChartOpacity = .2f;
            }

            // The range label is updated whether or not the fetch succeeded.
            CurrentDateRange = _dateRangeService.GetDateRangeText(ChartMode, StartDate.LocalDateTime, EndDate.LocalDateTime);

            if (_lifetimeDataRetrieved)
                _appStore.Dispatch(new LoadingComplete());
        }

        private async Task GetLifetimeData()
        {
            // Set before the request, so lifetime data is attempted only once per view model, even
            // when the request fails.
            _lifetimeDataRetrieved = true;

            try
            {
                var deviceHistoryResult = await _productHistoryService.GetProductLifetimeResult(new List<string>() { CurrentDevice.ThingName });

                if (deviceHistoryResult?.DevicesList != null && deviceHistoryResult.DevicesList.Any())
                {
                    var deviceLifetimeResult = deviceHistoryResult.DevicesList.FirstOrDefault();

                    if (deviceLifetimeResult?.LifeTimeData != null)
                    {
                        // A missing duration is treated as 0 minutes, which SetLifeTimeDuration
                        // shows as "--".
                        SetLifeTimeDuration(deviceLifetimeResult.LifeTimeData?.DurationMinutes ?? 0);

                        // The singular unit is chosen only when the count is exactly 1; null or
                        // any other count uses the plural.
                        var sessionUnits =
                            deviceLifetimeResult.LifeTimeData.CleanCount.HasValue &&
                            deviceLifetimeResult.LifeTimeData.CleanCount.Value == 1 ? _lifeTimeSessionUnits : _lifeTimeSessionsUnits;

                        LifeTimeCleans = deviceLifetimeResult.LifeTimeData.CleanCount.HasValue && deviceLifetimeResult.LifeTimeData.CleanCount.Value != 0
                            ? $"{deviceLifetimeResult.LifeTimeData.CleanCount} {sessionUnits}"
                            : EmptyLabelText;
                    }
                }
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Unable to retrieve lifetime history data: {ex}");
            }

            // Dispatched after success and after a logged failure alike, so loading always
            // completes here.
            _appStore.Dispatch(new LoadingComplete());
        }

        private async Task OnChartModeChanged(ChartMode targetMode)
        {
            // Tapping the already active mode does nothing and fetches nothing.
            if (!ChartMode.Equals(targetMode))
            {
                ChartMode = targetMode;
                // Resets the window to the last navigated day; GetChartData then snaps it to the
                // start of the new mode's window.
                StartDate = LastSelectedDay;

                SetTextColorByChartMode();
                await RefreshChartData();
            }
        }

        private async Task OnChartNavigation(ChartDirection targetDirection)
        {
            // The date service computes the next or previous window start. Recording it in
            // LastSelectedDay lets a later mode switch begin from the window the user navigated
            // to.
            StartDate = _dateRangeService.GetNavigationStartDate(ChartMode, StartDate.LocalDateTime, targetDirection);
            LastSelectedDay = StartDate;

            await RefreshChartData();
        }

        private void ClearLifeTimeStats()
        {
            LifeTimeDuration = LifeTimeCleans = EmptyLabelText;
        }

        /// <summary>
        /// Exactly one of the three mode buttons is white; the other two use the inactive color.
        /// </summary>
        private void SetTextColorByChartMode()
        {
            WeekButtonTextColor = ChartMode.Equals(ChartMode.WEEK) ? Color.White : ObroriaColor.InactiveWhite;
            MonthButtonTextColor = ChartMode.Equals(ChartMode.MONTH) ? Color.White : ObroriaColor.InactiveWhite;
            YearButtonTextColor = ChartMode.Equals(ChartMode.YEAR) ? Color.White : ObroriaColor.InactiveWhite;
        }

        /// <summary>
        /// Builds zero-height bars for the current mode, each with MaxHeight equal to the current
        /// axis maximum. Week mode gives 7 bars, month mode one bar per day of StartDate's month
        /// (February 2024 gives 29, labelled "1" to "29"), and year mode 12 bars. Any other mode
        /// returns an empty list.
        /// </summary>
        private List<HistoryChartDataPoint> GetEmptyChartData()
        {
            var dataPoints = new List<HistoryChartDataPoint>();
            string emptyDateLabel;

            switch (ChartMode)
            {
                case ChartMode.WEEK:
                    // Bar i is later filled with days whose DayOfWeek value is i, where Sunday is
                    // 0.
                    for (var i = 0; i < 7; i++)
                    {
                        var dayName = _stringProvider.GetShortDayOfWeekName(i);
                        dataPoints.Add(
                            new HistoryChartDataPoint
                            {
                                Day = dayName,
                                Height = 0,
                                MaxHeight = ChartYAxisMaxValue
                            });
                    }
                    break;
                case ChartMode.MONTH:
                    for (var i = 1; i <= DateTime.DaysInMonth(StartDate.LocalDateTime.Year, StartDate.LocalDateTime.Month); i++)
                    {
                        emptyDateLabel = i.ToString();

                        dataPoints.Add(
                            new HistoryChartDataPoint
                            {
                                Day = emptyDateLabel,
                                Height = 0,
                                MaxHeight = ChartYAxisMaxValue
                            });
                    }
                    break;
                case ChartMode.YEAR:
                    for (var i = 0; i < 12; i++)
                    {
                        // Year labels start at StartDate's month and run for twelve months,
                        // matching the index mapping in PopulateHistoryChartData.
                        emptyDateLabel = _cultureService.GetShortenedMonthName(StartDate.LocalDateTime.AddMonths(i));
                        dataPoints.Add(
                            new HistoryChartDataPoint
                            {
                                Day = emptyDateLabel,
                                Height = 0,
                                MaxHeight = ChartYAxisMaxValue
                            });
                    }
                    break;
            }

            return dataPoints;
        }

        private void PopulateHistoryChartData(DeviceHistory newDeviceHistory)
        {
            var monthsInRange = new List<ProductHistoryMonth>();

            // The axis is reset before GetEmptyChartData runs, so every bar starts with MaxHeight
            // 90.
            ChartYAxisMaxValue = 90;
            ChartYAxisIncrementInterval = 30;

            var dataPoints = GetEmptyChartData();
            var runMax = 0;

            if (newDeviceHistory.Days?.Any() == true)
            {
                ShowNoRunDataView = false;

                foreach (var day in newDeviceHistory.Days)
                {
                    var dataPointIndex = 0; // sets index 0 of dataPoints List
                    // Null values count as 0. Math.Round uses banker's rounding here, so 12.5
                    // becomes 12 and 13.5 becomes 14.
                    var totalCleanSession = (int) Math.Round(day.Value.GetValueOrDefault(), 0);
                    var monthName = _cultureService.GetMonthName(day.Date);
                    var dateName = _cultureService.GetFormattedDay(day.Date);
                    var cleanDate = new ProductHistoryDay(dateName, new List<CleaningCommand>(), _appStore)
                    {
                        RunTime = totalCleanSession
                    };

                    if (monthsInRange.Any(x => x.Month.Equals(monthName)))
                    {
                        monthsInRange.Single(x => x.Month.Equals(monthName)).CleanDates.Add(cleanDate);
                    }
                    else
                    {
                        monthsInRange.Add(
                            new ProductHistoryMonth(monthName,
                                new List<ProductHistoryDay> {cleanDate}));
                    }

                    switch (ChartMode)
                    {
                        case ChartMode.WEEK:
                            // Week bars are indexed by DayOfWeek: Sunday goes to bar 0 and
                            // Saturday to bar 6.
                            dataPointIndex = (int) day.Date.DayOfWeek;
                            break;

                        case ChartMode.MONTH:
                            // Day of month minus one. Day 31 in a 30-bar month falls outside the
                            // list and is skipped by the bounds check below.
                            dataPointIndex = day.Date.Day - 1;
                            break;

                        case ChartMode.YEAR:
                            // Year mode maps a month to its offset from StartDate's month. Example
                            // with a March start: May gives 12-3+5=14, minus 12 is bar 2 (March,
                            // April, May); January gives 12-3+1=10, bar 10. The start month in a
                            // different year goes to the last bar.
                            var startMonth = StartDate.LocalDateTime.Month;
                            var startYear = StartDate.LocalDateTime.Year;

                            if (startMonth.Equals(day.Date.Month) && startYear.Equals(day.Date.Year))
                            {
                                dataPointIndex = 0;
                            }
                            else if (startMonth.Equals(day.Date.Month) && !startYear.Equals(day.Date.Year))
                            {
                                dataPointIndex = dataPoints.Count - 1;
                            }
                            else
                            {
                                dataPointIndex = 12 - StartDate.LocalDateTime.Month + day.Date.Month;

                                if (dataPointIndex > 12)
                                {
                                    dataPointIndex -= 12;
                                }
                            }

                            break;
                    }

                    // Any index past the last bar is dropped rather than throwing.
                    if (dataPoints.Count <= dataPointIndex)
                        continue;
                    
                    // Several days can land on one bar, for example in year mode, so values add
                    // up; runMax tracks the tallest bar total.
                    dataPoints[dataPointIndex].Height += totalCleanSession;

                    if (dataPoints[dataPointIndex].Height > runMax)
                    {
                        runMax = dataPoints[dataPointIndex].Height;
                    }
                }

                // The axis maximum is rounded up to a multiple of 15 and split into three
                // intervals. Example: 40 gives 40%15=10, so 2+1=3 sections, a maximum of 45 and an
                // interval of 15; 30 gives a maximum of 30 and an interval of 10. If every bar is
                // 0, the axis stays at 90 and 30.
                if (runMax > 0)
                {
                    var extraLineOnChart = runMax % 15 > 0;
                    var sectionCount = (runMax / 15) + (extraLineOnChart ? 1 : 0);

                    runMax = 15 * sectionCount;
                    ChartYAxisIncrementInterval = runMax / 3;
                    ChartYAxisMaxValue = runMax;

                    foreach (var chartBar in dataPoints)
                    {
                        // Sets each bar's MaxHeight to the space left above it, so Height plus
                        // MaxHeight equals the axis maximum; a bar of 20 on a 45 axis gets 25.
                        chartBar.MaxHeight = ChartYAxisMaxValue - chartBar.Height;
                    }
                }
            }
            else
            {
                // Null or empty day data shows the no-run view; the bars are still set, all at
                // zero height.
                ShowNoRunDataView = true;
            }

            DataPoints = dataPoints;
        }

        /// <summary>
        /// Formats lifetime minutes. 0 gives "--"; 120 gives "2" with the plural hour unit and 60
        /// gives "1" with the singular. 90 gives 1.5 hours and 61 rounds to 1 hour singular. Under
        /// 60 the value is rounded to whole minutes, so 45 gives 45 minutes and 0.4 rounds to 0 and
        /// shows "--".
        /// </summary>
        private void SetLifeTimeDuration(double time)
        {
            if (time.Equals(0)) // 0 minutes
            {
                LifeTimeDuration = EmptyLabelText;
            }
            else if (time >= 60 && (time % 60).Equals(0)) // whole hours
            {
                // Whole-hour values are converted to text, and the singular unit is used only when
                // that text is exactly "1".
                var hours = (time / 60).ToString();
                var units = hours.Equals("1") ? _lifeTimeDurationUnitsHour : _lifeTimeDurationUnitsHours;

                LifeTimeDuration = hours + " " + units;
            }
            else if (time >= 60) // hours
            {
                var hours = Math.Round(time / 60, 1);
                var units = hours.Equals(1) ? _lifeTimeDurationUnitsHour : _lifeTimeDurationUnitsHours;
                LifeTimeDuration = hours.Equals(0) ? EmptyLabelText : $"{hours} {units}";
            }
            else // minutes
            {
                var minutes = Math.Round(time, 0);
                var units = minutes.Equals(1) ? _lifeTimeDurationUnitsMinute : _lifeTimeDurationUnitsMinutes;

                LifeTimeDuration = minutes.Equals(0) ? EmptyLabelText : $"{minutes} {units}";
            }
        }

        /// <summary>
        /// Looks up the unit labels by resource key once, at construction; the lifetime formatters
        /// reuse these cached values.
        /// </summary>
        private void SetPageStrings()
        {
            _lifeTimeSessionsUnits = _stringProvider.GetString("history_chart_lifetime_sessions_units");
            _lifeTimeSessionUnits = _stringProvider.GetString("history_chart_lifetime_session_units");
            _lifeTimeDurationUnitsMinutes = _stringProvider.GetString("history_chart_lifetime_duration_units_minutes");
            _lifeTimeDurationUnitsMinute = _stringProvider.GetString("history_chart_lifetime_duration_units_minute");
            _lifeTimeDurationUnitsHours = _stringProvider.GetString("history_chart_lifetime_duration_units_hours");
            _lifeTimeDurationUnitsHour = _stringProvider.GetString("history_chart_lifetime_duration_units_hour");
        }
    }
}
