/*
 * Loads an air purifier's sensor history for one day, week, month or year window and turns it into
 * chart data, a summary item and header state for the view. Construction sets day mode at the
 * clock's current time and starts a first load when a thing name is present. Every mode or
 * back/next command goes through TriggerChartUpdate, which clears the old data, changes the mode
 * or start date, fetches again and relabels. GetChartData awaits the history service, drops
 * replies that a newer request has superseded, and hands the result to
 * ProcessProductHistoryResult. That method builds either a populated chart or an empty slot grid
 * and passes an AircareHistoryChart to the view through the RebuildChart callback.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Models;
using static Obroria.Models.HistoryСhart;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Time;
using Obroria.RobotCore.User;
using Obroria.Ui;
using Obroria.Ui.Landing;
using Obroria.Ui.ProductControlV2;
using Obroria.Utils;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using StructuredLog = StructuredLogging.StructuredLog;
using StructuredLogger = StructuredLogging.StructuredLogger;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Obroria.RobotCore.Models;

namespace Obroria.ViewModels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class AirCareHistoryViewModel : ReactiveObject
    {
        public static readonly string EmptyLabelText = "--";

        /// <summary>
        /// Set to true at the start of every GetChartData call; the constructor reads it before
        /// deciding on the first load.
        /// </summary>
        private bool _historyDataRetrieved;
        /// <summary>
        /// Incremented once per GetChartData call. A reply is applied only if the id it captured
        /// still matches, so with requests 1 and 2 in flight, a late reply to 1 sees 1 != 2 and
        /// returns without touching any state.
        /// </summary>
        private int _chartRequestId;

        private readonly IStringProvider _stringProvider;
        private readonly ICultureService _cultureService;
        private readonly IUserService _userService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductHistoryService _productHistoryService;
        private readonly IClock _clockService;
        private readonly IAppStore _store;
        private readonly IDateRangeService _dateRangeService;

        /// <summary>
        /// Created in the constructor. The four mode commands do nothing when that mode is already
        /// active, so tapping the current mode's button does not trigger a reload.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ChangeToWeekModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToMonthModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToYearModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToDayModeCommand;
        public ReactiveCommand<Unit, Unit> BackDateCommand;
        public ReactiveCommand<Unit, Unit> NextDateCommand;

        /// <summary>
        /// Each of the four button colors starts inactive. SetCurrentDateRangeLabelAndButtonColors
        /// resets all of them and then sets only the active mode's color to white.
        /// </summary>
        private Color _dayButtonTextColor = ObroriaColor.InactiveWhite;
        public Color DayButtonTextColor
        {
            get => _dayButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _dayButtonTextColor, value);
        }

        private Color _weekButtonTextColor = ObroriaColor.InactiveWhite;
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

        /// <summary>
        /// Header text built per mode, for example "MAR 5" for a day, "MARCH" for a month or "2024"
        /// for a year.
        /// </summary>
        private string _currentDateRange;
        public string CurrentDateRange
        {
            get => _currentDateRange;
            set => this.RaiseAndSetIfChanged(ref _currentDateRange, value);
        }

        /// <summary>
        /// Set together with HistoryChartOpacity: true and 0.2 after a failed request, false and 1
        /// after a successful one.
        /// </summary>
        private bool _hasHistoryChartError;
        public bool HasHistoryChartError
        {
            get => _hasHistoryChartError;
            set => this.RaiseAndSetIfChanged(ref _hasHistoryChartError, value);
        }

        private float _historyChartOpacity = 1f;
        public float HistoryChartOpacity
        {
            get => _historyChartOpacity;
            set => this.RaiseAndSetIfChanged(ref _historyChartOpacity, value);
        }

        /// <summary>
        /// Fixed once in the constructor; it is true only when the runtime platform string equals
        /// "Android".
        /// </summary>
        private bool _scrollViewIsInputTransparent;
        public bool ScrollViewIsInputTransparent
        {
            get => _scrollViewIsInputTransparent;
            set => this.RaiseAndSetIfChanged(ref _scrollViewIsInputTransparent, value);
        }

        /// <summary>
        /// Replaced as a whole object each time, never mutated; the no-data path replaces it with
        /// zero averages and zero runtime.
        /// </summary>
        private DurableDataCarouselItem _productSummary;
        public DurableDataCarouselItem ProductSummary
        {
            get => _productSummary;
            set => this.RaiseAndSetIfChanged(ref _productSummary, value);
        }

        /// <summary>
        /// The view's hook for redrawing. Calls use ?.Invoke, so without a subscriber the built
        /// chart is simply discarded.
        /// </summary>
        public Action<AircareHistoryChart> RebuildChart;

        /// <summary>
        /// True when the response has no PM sensor readings for its first device. The error path in
        /// GetChartData leaves it unchanged.
        /// </summary>
        private bool _showNoRunDataView;
        public bool ShowNoRunDataView
        {
            get => _showNoRunDataView;
            set => this.RaiseAndSetIfChanged(ref _showNoRunDataView, value);
        }
        

        private readonly string _thingName;
        /// <summary>
        /// The same list instance is passed into each AircareHistoryChart, so clearing it also
        /// empties the chart already given to the view.
        /// </summary>
        private List<HistoryChartDataPoint> _airPurifierDataPoints;
        private List<Color> _aircareColorCollection;
        private ChartMode _currentChartMode;

        //fields to help calculate start and end dates based on button mode:
        private DateTime _currentStartDate;

        /// <summary>
        /// The order matters: SetChartDefaults must set the mode and start date before GetChartData
        /// reads them to build the request window.
        /// </summary>
        public AirCareHistoryViewModel(IStringProvider stringProvider,
                                       ICultureService cultureService,
                                       IProductController productController,
                                       IAppStore store,
                                       IUserService userService,
                                       IXamarinFormsDevice xamarinFormsDevice,
                                       IProductHistoryService productHistoryService,
                                       IClock clockService,
                                       IDateRangeService dateRangeService)
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _userService = userService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productHistoryService = productHistoryService;
            _historyDataRetrieved = false;
            _clockService = clockService;
            _store = store;
            _dateRangeService = dateRangeService;

            // This runs before _thingName is assigned below.
            SetChartDefaults();
            _thingName = productController.thingName;

            HasHistoryChartError = false;
            HistoryChartOpacity = 1f;

            ScrollViewIsInputTransparent = _xamarinFormsDevice.GetRuntimePlatform() == "Android";

            // A null or empty thing name skips the initial fetch, leaving only the default empty
            // header and summary.
            if (!_historyDataRetrieved && !String.IsNullOrEmpty(this._thingName))
            {
                GetChartData();
            }

            ChangeToDayModeCommand = ReactiveCommand.Create(() =>
            {
                if (_currentChartMode != ChartMode.DAY)
                    TriggerChartUpdate(() => _currentChartMode = ChartMode.DAY);
            });

            ChangeToWeekModeCommand = ReactiveCommand.Create(() =>
            {
                if (_currentChartMode != ChartMode.WEEK)
                    TriggerChartUpdate(() => _currentChartMode = ChartMode.WEEK);
            });

            ChangeToMonthModeCommand = ReactiveCommand.Create(() =>
            {
                if (_currentChartMode != ChartMode.MONTH)
                    TriggerChartUpdate(() => _currentChartMode = ChartMode.MONTH);
            });

            ChangeToYearModeCommand = ReactiveCommand.Create(() =>
            {
                if (_currentChartMode != ChartMode.YEAR)
                    TriggerChartUpdate(() => _currentChartMode = ChartMode.YEAR);
            });

            // Moves the start date back by one period of the current mode. A week step keeps the
            // weekday, so GetStartOfWeek lands on the previous week. AddMonths clamps the day, so
            // Mar 31 becomes Feb 29 in 2024, and that clamped day is kept for later steps and mode
            // changes.
            BackDateCommand = ReactiveCommand.Create(() =>
            {
                switch (_currentChartMode)
                {
                    case ChartMode.DAY:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddDays(-1));
                        break;
                    case ChartMode.WEEK:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddDays(-7));
                        break;
                    case ChartMode.MONTH:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddMonths(-1));
                        break;
                    case ChartMode.YEAR:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddYears(-1));
                        break;
                }
            });

            // The mirror of BackDateCommand, moving one period forward with the same day clamping
            // for month and year steps.
            NextDateCommand = ReactiveCommand.Create(() =>
            {
                switch (_currentChartMode)
                {
                    case ChartMode.DAY:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddDays(1));
                        break;
                    case ChartMode.WEEK:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddDays(7));
                        break;
                    case ChartMode.MONTH:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddMonths(1));
                        break;
                    case ChartMode.YEAR:
                        TriggerChartUpdate(() => _currentStartDate = _currentStartDate.AddYears(1));
                        break;
                }
            });
        }

        /// <summary>
        /// StartChartReloading clears the old data before the parameter change, and GetChartData
        /// must run after the change because it reads the mode and date. GetChartData is async void
        /// and returns at its first await, so the label and button refresh runs before the history
        /// reply arrives.
        /// </summary>
        private void TriggerChartUpdate(Action updateChartParams)
        {
            StartChartReloading();
            updateChartParams();
            GetChartData();
            SetCurrentDateRangeLabelAndButtonColors();
        }

        private void StartChartReloading()
        {
            this._store.Dispatch(new LoadingStarted());

            // The null-conditional calls are needed because _aircareColorCollection stays null
            // until a chart is first built. Clear empties these lists in place, which also empties
            // any chart previously handed to RebuildChart that holds them.
            _aircareColorCollection?.Clear();
            _airPurifierDataPoints?.Clear();
        }

        /// <summary>
        /// Uses only the first device in DevicesList. The populated branch requires at least one PM
        /// reading; a null result, an empty device list or missing sensor data all fall through to
        /// the empty chart.
        /// </summary>
        public void ProcessProductHistoryResult(ProductCleanHistoryResult productCleanHistoryResult)
        {
            var aircareFamilySensorDataList = new List<Sensors>();
            var firstOrDefaultSensor = productCleanHistoryResult?.DevicesList?.FirstOrDefault();

            if (firstOrDefaultSensor?.SensorsData?.PmSensorData?.Count > 0)
            {
                ShowNoRunDataView = false;
                var deviceHistory = productCleanHistoryResult.DevicesList.FirstOrDefault();
                if (deviceHistory?.SensorsData != null)
                {
                    // Adjust time zone from UTC to local for device series graph
                    deviceHistory.SensorsData.FanSpeedSensorData?.ForEach(x => x.EventTime = _dateRangeService.ToLocalOffset(x.EventTime).LocalDateTime);
                    // Converts EventTime in place on the service's objects, so a result object
                    // must not be processed twice.
                    deviceHistory.SensorsData.PmSensorData?.ForEach(x => x.EventTime = _dateRangeService.ToLocalOffset(x.EventTime).LocalDateTime);

                    aircareFamilySensorDataList.Add(deviceHistory.SensorsData);
                }

                PopulateHistoryChartData(aircareFamilySensorDataList);

                var measurements = deviceHistory?.Measurements;
                // If there are no measurements, the chart is still built but ProductSummary keeps
                // its previous value instead of being reset.
                if (measurements == null || !measurements.Any()) return;
                // Keys are matched by Key.ToString() against the enum descriptions. A missing key
                // yields 0 through GetMeasurementByKey.
                var totalTimeMinutes = GetMeasurementByKey(MeasurementType.totalRunTimeInMins.GetDescription(), measurements);
                var avgAirQuality = GetMeasurementByKey(MeasurementType.AverageAirQuality.GetDescription(), measurements);
                SetProductSummary(avgAirQuality, totalTimeMinutes);
            }
            else
            {
                ShowNoRunDataView = true;
                // THERE WAS A HISTORY RESPONSE, BUT IT DID NOT INCLUDE ANY METRICS
                PopulateEmptyChart();
                SetProductSummary();
            }
        }

        /// <summary>
        /// Builds a grid of empty slots with null values for the current mode. Day mode gives 24
        /// hourly slots from midnight, week mode 7 daily slots from the start of the week, month
        /// mode one slot per day, so February 2024 gives 29, and year mode 12 monthly slots. Any
        /// other mode returns an empty list.
        /// </summary>
        private List<HistoryChartDataPoint> GetClearedAirCareChartData()
        {
            var chartData = new List<HistoryChartDataPoint>();
            var cursorDate = this._currentStartDate;

            switch (this._currentChartMode)
            {
                case ChartMode.DAY:
                    // Drops the time of day so the hourly slots start at 00:00 and not at the
                    // clock's current minute.
                    cursorDate = new DateTime(cursorDate.Year, cursorDate.Month, cursorDate.Day);
                    for (var i = 0; i < 24; i++)
                    {
                        chartData.Add(new HistoryChartDataPoint()
                        {
                            PointTime = cursorDate,
                            PointValue = null
                        });
                        cursorDate = cursorDate.AddHours(1);
                    }

                    break;
                case ChartMode.WEEK:
                    cursorDate = DateUtils.GetStartOfWeek(cursorDate);
                    for (var i = 0; i < 7; i++)
                    {
                        chartData.Add(new HistoryChartDataPoint()
                        {
                            PointTime = cursorDate,
                            PointValue = null
                        });
                        cursorDate = cursorDate.AddDays(1);
                    }

                    break;
                case ChartMode.MONTH:
                    cursorDate = DateUtils.GetStartOfMonth(cursorDate);
                    var daysInMonth = DateTime.DaysInMonth(cursorDate.Year, cursorDate.Month);
                    for (var i = 1; i <= daysInMonth; i++)
                    {
                        chartData.Add(new HistoryChartDataPoint()
                        {
                            PointTime = cursorDate,
                            PointValue = null
                        });
                        cursorDate = cursorDate.AddDays(1);
                    }

                    break;
                case ChartMode.YEAR:
                    cursorDate = DateUtils.GetStartOfYear(cursorDate);
                    for (var i = 0; i < 12; i++)
                    {
                        chartData.Add(new HistoryChartDataPoint()
                        {
                            PointTime = cursorDate,
                            PointValue = null
                        });
                        cursorDate = cursorDate.AddMonths(1);
                    }

                    break;
                default:
                    break;
            }

            return chartData;
        }

        /// <summary>
        /// Also resets _airPurifierDataPoints to a new list. In week mode the label spans Monday
        /// through Sunday of GetStartOfWeek when that is how DateUtils defines a week; in an
        /// English culture a week from Jan 29 to Feb 4 reads "JAN 29 - FEB 4", while one inside a
        /// single month reads "JAN 8 - 14".
        /// </summary>
        private void SetCurrentDateRangeLabelAndButtonColors()
        {
            _airPurifierDataPoints = new List<HistoryChartDataPoint>();
            DayButtonTextColor = ObroriaColor.InactiveWhite;
            WeekButtonTextColor = ObroriaColor.InactiveWhite;
            MonthButtonTextColor = ObroriaColor.InactiveWhite;
            YearButtonTextColor = ObroriaColor.InactiveWhite;
            var startDate = new DateTime(_currentStartDate.Year, _currentStartDate.Month, _currentStartDate.Day);

            switch (this._currentChartMode)
            {
                case ChartMode.DAY:
                    CurrentDateRange = $"{DateUtils.GetShortenedMonthName(_cultureService, startDate).ToUpper()} {startDate.Day}";
                    DayButtonTextColor = Color.White;
                    break;
                case ChartMode.WEEK:
                    var weekStart = DateUtils.GetStartOfWeek(startDate);
                    var weekEnd = weekStart.AddDays(6);

                    CurrentDateRange = (weekStart.Month == weekEnd.Month)
                        ? $"{DateUtils.GetShortenedMonthName(_cultureService, weekStart).ToUpper()} {weekStart.Day} - {weekEnd.Day}"
                        : $"{DateUtils.GetShortenedMonthName(_cultureService, weekStart).ToUpper()} {weekStart.Day} - {DateUtils.GetShortenedMonthName(_cultureService, weekEnd).ToUpper()} {weekEnd.Day}";

                    WeekButtonTextColor = Color.White;
                    break;
                case ChartMode.MONTH:
                    CurrentDateRange = $"{DateUtils.GetMonthName(_cultureService, startDate).ToUpper()}";
                    MonthButtonTextColor = Color.White;
                    break;
                case ChartMode.YEAR:
                    CurrentDateRange = $"{startDate.Year}";
                    YearButtonTextColor = Color.White;
                    break;
            }
        }

        /// <summary>
        /// Public and async void, so callers cannot await it, and only exceptions raised inside the
        /// try are caught. The window is computed in local time through the date range service and
        /// sent as UTC.
        /// </summary>
        public async void GetChartData()
        {
            _historyDataRetrieved = true;
            this._store.Dispatch(new LoadingStarted());
            var startDate = GetStartDateForChart();
            var endDate = GetEndDateForChart();
            
            _airPurifierDataPoints = new List<HistoryChartDataPoint>();
            var requestId = ++_chartRequestId;
            try
            {
                var productHistoryResult = await _productHistoryService.GetProductCleanHistoryResult(new List<string>() { this._thingName ?? string.Empty }, startDate.UtcDateTime, endDate.UtcDateTime);
                // Drops a reply whose request was superseded while it was awaited. LoadingComplete
                // is then left to the newer request.
                if (requestId != _chartRequestId) return;
                HasHistoryChartError = false;
                HistoryChartOpacity = 1f;
                ProcessProductHistoryResult(productHistoryResult);
            }
            catch (Exception ex)
            {
                // A stale failure is neither logged nor shown, so the newer request decides the
                // error state.
                if (requestId != _chartRequestId) return;
                StructuredLogger.Error($"Unable to retrieve history data: {ex}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown);
                HasHistoryChartError = true;
                HistoryChartOpacity = 0.2f;
            }
            // This runs on both the success path and the failure path of the latest request, so
            // the loading indicator ends once that request finishes.
            this._store.Dispatch(new LoadingComplete());
        }

        /// <summary>
        /// Starts in day mode at the clock's current time with a zeroed summary and builds the
        /// matching header.
        /// </summary>
        private void SetChartDefaults()
        {
            _currentChartMode = ChartMode.DAY;
            _currentStartDate = _clockService.Now;
            ProductSummary = new DurableDataCarouselItem(_thingName ?? string.Empty, string.Empty, ModelType.Air320, 0, 0, 0, _userService.UnitsOfMeasure, _stringProvider, _xamarinFormsDevice);
            _airPurifierDataPoints = new List<HistoryChartDataPoint>();
            SetCurrentDateRangeLabelAndButtonColors();
        }

        /// <summary>
        /// Used when a response has no PM data. It sends a fresh empty color list and the empty
        /// slot grid, so the view still draws the time axis. Because every slot value is null,
        /// GetMaxHeight returns 25 for any mode with slots.
        /// </summary>
        private void PopulateEmptyChart()
        {
            _aircareColorCollection = new List<Color>();
            _airPurifierDataPoints = GetClearedAirCareChartData();

            var airCareHistoryChart = new AircareHistoryChart
            {
                ChartColors = _aircareColorCollection,
                ChartDataPoints = _airPurifierDataPoints,
                ChartFanPowerLevels = new List<AirFanPowerLevel>(),
                HistoryChartMode = _currentChartMode,
                MaxHeight = GetMaxHeight(_airPurifierDataPoints),
                EndDate = GetEndDateForChart().LocalDateTime,
                StartDate = GetStartDateForChart().LocalDateTime
            };
            RebuildChart?.Invoke(airCareHistoryChart);
        }

        private void PopulateHistoryChartData(List<Sensors> aircareFamilySensorDataList)
        {
            _airPurifierDataPoints = new List<HistoryChartDataPoint>();

            if (aircareFamilySensorDataList != null && aircareFamilySensorDataList.Any())
            {
                // Only this branch creates a new color list; otherwise the previous
                // _aircareColorCollection, possibly null or cleared, is passed on.
                _airPurifierDataPoints = Aircare280GraphingUtils.BuildAircareHistoryDataPoints(aircareFamilySensorDataList, true);
                _aircareColorCollection = Aircare280GraphingUtils.BuildAircareLineColors(_airPurifierDataPoints);
            }

            var airCareHistoryChart = new AircareHistoryChart
            {
                ChartColors = _aircareColorCollection,
                ChartDataPoints = _airPurifierDataPoints,
                ChartFanPowerLevels = GetFanPowerLevels(aircareFamilySensorDataList),
                HistoryChartMode = _currentChartMode,
                MaxHeight = GetMaxHeight(_airPurifierDataPoints),
                StartDate = GetStartDateForChart().LocalDateTime,
                EndDate = GetEndDateForChart().LocalDateTime
            };

            RebuildChart?.Invoke(airCareHistoryChart);
        }

        /// <summary>
        /// Truncates the stored date to midnight and moves it back to the start of the current
        /// period, then converts it through ToLocalOffset. For example, Mar 13 in month mode gives
        /// Mar 1 00:00.
        /// </summary>
        public DateTimeOffset GetStartDateForChart()
        {
            var startDate = new DateTime(_currentStartDate.Year, _currentStartDate.Month, _currentStartDate.Day);

            DateTime _startDate;
            switch (_currentChartMode)
            {
                case ChartMode.DAY: _startDate = startDate; break;
                case ChartMode.WEEK: _startDate = DateUtils.GetStartOfWeek(startDate); break;
                case ChartMode.MONTH: _startDate = DateUtils.GetStartOfMonth(startDate); break;
                case ChartMode.YEAR: _startDate = DateUtils.GetStartOfYear(startDate); break;

                default:
                    _startDate = startDate;
                    break;
            }

            return _dateRangeService.ToLocalOffset(_startDate);
        }

        /// <summary>
        /// Returns the start of the next period rather than the last moment of the current one. For
        /// example, Mar 5 in day mode gives Mar 6 00:00, and in year mode it gives Jan 1 of the
        /// next year.
        /// </summary>
        public DateTimeOffset GetEndDateForChart()
        {
            var startDate = new DateTime(_currentStartDate.Year, _currentStartDate.Month, _currentStartDate.Day);

            DateTime _endDate;
            switch (this._currentChartMode)
            {
                case ChartMode.DAY: _endDate = startDate.AddDays(1); break;
                case ChartMode.WEEK: _endDate = DateUtils.GetStartOfWeek(startDate).AddDays(7); break;
                case ChartMode.MONTH: _endDate = DateUtils.GetStartOfMonth(startDate).AddMonths(1); break;
                case ChartMode.YEAR: _endDate = DateUtils.GetStartOfYear(startDate).AddYears(1); break;

                default:
                    _endDate = startDate.AddDays(1);
                    break;
            }

            return _dateRangeService.ToLocalOffset(_endDate);
        }

        /// <summary>
        /// Returns an empty list unless the first sensor entry has fan speed data. Otherwise it
        /// adds one level per fan speed reading, in order across all entries, passing
        /// AirFanPowerLevel.Auto as the second argument to the converter.
        /// </summary>
        private List<AirFanPowerLevel> GetFanPowerLevels(List<Sensors> aircareSensors)
        {
            var fanPowerLevels = new List<AirFanPowerLevel>();
            var firstOrDefaultSensor = aircareSensors?.FirstOrDefault();

            if (firstOrDefaultSensor?.FanSpeedSensorData == null || !firstOrDefaultSensor.FanSpeedSensorData.Any()) return fanPowerLevels;

            foreach (var sensor in aircareSensors)
            {
                foreach (var fanSpeed in sensor.FanSpeedSensorData)
                {
                    fanPowerLevels.Add(EnumUtils<AirFanPowerLevel>.ConvertToEnumViaDeserializing(fanSpeed.FanSpeed, AirFanPowerLevel.Auto));
                }
            }
            return fanPowerLevels;
        }


        /// <summary>
        /// Rounds the highest point value up to a multiple of 25, with a floor of 25. A peak of 61
        /// has remainder 11, so the result is (2 + 1) × 25 = 75, and a peak of 50 gives exactly 50.
        /// A null or empty list returns 150. The loop reads the field rather than the parameter;
        /// both callers pass that same field.
        /// </summary>
        private double GetMaxHeight(List<HistoryChartDataPoint> airPurifierDataPoints)
        {
            if (airPurifierDataPoints != null && airPurifierDataPoints.Count > 0)
            {
                double maxHeight = 25;
                foreach (var item in _airPurifierDataPoints)
                {
                    if (item.PointValue.HasValue && item.PointValue.Value > maxHeight)
                    {
                        maxHeight = item.PointValue.Value;
                    }
                }

                var remainder = maxHeight % 25.0f > 0.0f;
                var intValue = (int)(maxHeight / 25.0f) + (remainder ? 1 : 0);
                maxHeight = (25 * intValue);

                return maxHeight;
            }

            return 150;
        }

        /// <summary>
        /// Uses the first entry whose key text equals the given string. A missing entry, or one
        /// with no value, yields 0.
        /// </summary>
        private double GetMeasurementByKey(string key, Measurement[] measurements)
        {
            return measurements.FirstOrDefault(x => x.Key.ToString().Equals(key))?.Value ?? 0;
        }

        /// <summary>
        /// Model type and the third numeric argument are fixed. Calling it with no arguments gives
        /// the zeroed summary used for the no-data case.
        /// </summary>
        private void SetProductSummary(double avgAirQuality = 0, double runtimeMins = 0)
        {
            ProductSummary = new DurableDataCarouselItem(_thingName ?? string.Empty, string.Empty, ModelType.Air320, avgAirQuality, runtimeMins, 0, _userService.UnitsOfMeasure, _stringProvider, _xamarinFormsDevice);
        }

        /// <summary>
        /// A plain carrier handed to RebuildChart. Its data and color lists are the view model's
        /// own instances, not copies, so later clearing by StartChartReloading affects it.
        /// </summary>
        public class AircareHistoryChart
        {
            public List<HistoryChartDataPoint> ChartDataPoints;
            public List<Color> ChartColors;
            public List<AirFanPowerLevel> ChartFanPowerLevels;
            public ChartMode HistoryChartMode;
            public double MaxHeight;
            public DateTime StartDate;
            public DateTime EndDate;
        }
    }
}
