/*
 * Loads and shows the cleaning history of one device as a chart with day, week, month and year
 * modes. The constructor sets day mode at the clock's current time, builds the navigation and mode
 * commands, and starts the first fetch. Each command changes ChartMode or StartDate and then calls
 * GetChartData, which normalizes the range and requests history. That method hands the result to
 * ProcessProductHistoryResult, which builds data points and fan power levels or pads empty
 * placeholders, then passes everything to the RebuildChart callback. A shared request counter
 * makes only the newest fetch apply its result and clear the loading state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Ui.AirCare.Landing;
using Obroria.Internationalization;
using Obroria.Models;
using static Obroria.Models.HistoryСhart;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Monitoring;
using Obroria.RobotCore.Time;
using Obroria.RobotCore.User;
using Obroria.RobotCore.ValueObjects;
using Obroria.RobotCore.Performance;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.Loading;
using Obroria.Ui.ProductControlV2;
using Obroria.RobotCore.SharedMqtt;
using Obroria.Ui.Landing;
using Obroria.Utils;

namespace Obroria.ViewModels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class AirCare280HistoryViewModel : ReactiveObject
    {
        /// <summary>
        /// Day that a mode switch restarts from; navigation moves it to each new start, so
        /// switching from week to month keeps the period the user navigated to.
        /// </summary>
        public DateTime LastSelectedDay;
        public ReactiveCommand<Unit, Unit> ChangeToWeekModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToMonthModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToYearModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToDayModeCommand;

        public ReactiveCommand<Unit, Unit> BackDateCommand;
        public ReactiveCommand<Unit, Unit> NextDateCommand;

        private Color _dayButtonTextColor = ObroriaColor.InactiveWhite;

        private Color _weekButtonTextColor = ObroriaColor.InactiveWhite;

        private Color _monthButtonTextColor = ObroriaColor.InactiveWhite;
        private Color _yearButtonTextColor = ObroriaColor.InactiveWhite;
        private string _currentDateRange;
        private DurableDataCarouselItem _productSummary;
        private bool _showNoRunDataView;
        /// <summary>
        /// Raised by every GetChartData call; a response whose captured id no longer equals this
        /// value is dropped.
        /// </summary>
        private int _chartRequestId;

        private readonly string _thingName;
        /// <summary>
        /// Either replaced by a new list from the graphing utility or filled in place by
        /// CreateDataPoints. RebuildChart receives this list object itself, so the Clear at the
        /// start of the next fetch also empties the list the chart last got, unless it was
        /// replaced.
        /// </summary>
        private List<HistoryChartDataPoint> _airPurifierDataPoints;
        private readonly IStringProvider _stringProvider;
        private readonly IUserService _userService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductHistoryService _productHistoryService;
        private readonly IClock _clockService;
        private readonly IAppStore _store;
        private readonly IDateRangeService _dateRangeService;

        /// <summary>
        /// Snapshot of one chart state handed to RebuildChart, with dates already converted to
        /// local time.
        /// </summary>
        public class Aircare280HistoryChart
        {
            public List<HistoryChartDataPoint> ChartDataPoints;
            public List<AirFanPowerLevel> ChartFanPowerLevels;
            public ChartMode HistoryChartMode;
            public double MaxHeight;
            public DateTime StartDate;
            public DateTime EndDate;
        }

        /// <summary>
        /// Set by the view to redraw; invoked with a null check, so if nothing is attached the data
        /// is still computed but nothing is drawn.
        /// </summary>
        public Action<Aircare280HistoryChart> RebuildChart;

        /// <summary>
        /// Normalized by GetChartData for the current mode; the request uses the UTC form, and the
        /// label and chart use the local form.
        /// </summary>
        public DateTimeOffset EndDate { get; set; }

        public DateTimeOffset StartDate { get; set; }

        public ChartMode ChartMode { get; set; }

        /// <summary>
        /// White for the active mode and inactive white for the rest, refreshed by
        /// UpdateChartModeButtonColors after each applied fetch.
        /// </summary>
        public Color DayButtonTextColor
        {
            get => _dayButtonTextColor;
            set => this.RaiseAndSetIfChanged(ref _dayButtonTextColor, value);
        }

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

        public string CurrentDateRange
        {
            get => _currentDateRange;
            set => this.RaiseAndSetIfChanged(ref _currentDateRange, value);
        }

        public DurableDataCarouselItem ProductSummary
        {
            get => _productSummary;
            set => this.RaiseAndSetIfChanged(ref _productSummary, value);
        }

        public bool ShowNoRunDataView
        {
            get => _showNoRunDataView;
            set => this.RaiseAndSetIfChanged(ref _showNoRunDataView, value);
        }

        /// <summary>
        /// Order matters: SetChartDefaults creates the list and dates that GetChartData uses, and
        /// _thingName must be set before the fetch, because the request is built before the first
        /// await.
        /// </summary>
        public AirCare280HistoryViewModel(IStringProvider stringProvider, IProductController productController,
            IAppStore store, IUserService userService, IXamarinFormsDevice xamarinFormsDevice,
            IProductHistoryService productHistoryService, IClock clockService, IDateRangeService dateRangeService)
        {
            _stringProvider = stringProvider;
            _userService = userService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productHistoryService = productHistoryService;
            _clockService = clockService;
            _store = store;
            _dateRangeService = dateRangeService;

            SetChartDefaults();
            CreateChartCommands();

            _thingName = productController.thingName;
            GetChartData();
        }

        private void SetChartDefaults()
        {
            ChartMode = ChartMode.DAY;
            EndDate = StartDate = LastSelectedDay = _clockService.Now;

            _airPurifierDataPoints = new List<HistoryChartDataPoint>();
        }

        private void CreateChartCommands()
        {
            BackDateCommand = ReactiveCommand.CreateFromTask(() => OnChartNavigation(ChartDirection.PREVIOUS));
            NextDateCommand = ReactiveCommand.CreateFromTask(() => OnChartNavigation(ChartDirection.NEXT));
            ChangeToDayModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.DAY));
            ChangeToWeekModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.WEEK));
            ChangeToMonthModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.MONTH));
            ChangeToYearModeCommand = ReactiveCommand.CreateFromTask(() => OnChartModeChanged(ChartMode.YEAR));
        }

        /// <summary>
        /// Tapping the already active mode does nothing and triggers no refetch; otherwise the
        /// start goes back to LastSelectedDay and GetChartData normalizes it for the new mode.
        /// </summary>
        private async Task OnChartModeChanged(ChartMode targetMode)
        {
            if (ChartMode != targetMode)
            {
                ChartMode = targetMode;
                StartDate = LastSelectedDay;
                await GetChartData();
            }
        }

        /// <summary>
        /// The date service picks the previous or next period's start from the mode and current
        /// start; LastSelectedDay follows it so a later mode change stays on that period.
        /// </summary>
        private async Task OnChartNavigation(ChartDirection targetDirection)
        {
            StartDate = _dateRangeService.GetNavigationStartDate(ChartMode, StartDate.LocalDateTime, targetDirection);
            LastSelectedDay = StartDate.LocalDateTime;
            await GetChartData();
        }

        /// <summary>
        /// Shared path for construction, navigation and mode changes: signal loading, clear points,
        /// normalize the range, fetch, apply if still current, and release loading.
        /// </summary>
        async Task GetChartData()
        {
            _store.Dispatch(new LoadingStarted());
            _airPurifierDataPoints.Clear();

            // End is computed from the already normalized start, so these two lines must stay in
            // this order.
            StartDate = _dateRangeService.FormatStartDateOffset(ChartMode, StartDate.LocalDateTime);
            EndDate = _dateRangeService.FormatEndDateOffset(ChartMode, StartDate.LocalDateTime);

            StructuredLogger.Debug($"getData: start- {StartDate} end- {EndDate}");

            // Captured before the await so that a command fired during the request can be detected
            // afterwards.
            var requestId = ++_chartRequestId;
            try
            {
                ProductCleanHistoryResult productHistoryResult =
                    await _productHistoryService.GetProductCleanHistoryResult(new List<string>() { _thingName },
                        StartDate.UtcDateTime, EndDate.UtcDateTime);
                // A newer request has started, so this result is dropped without touching the
                // chart, label, colors or loading state.
                if (requestId != _chartRequestId) return;
                ProcessProductHistoryResult(productHistoryResult);

                // The label and button colors change only after a response is applied; on an
                // exception they keep their previous values.
                CurrentDateRange =
                    _dateRangeService.GetDateRangeText(ChartMode, StartDate.LocalDateTime, EndDate.LocalDateTime);
                UpdateChartModeButtonColors();
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Unable to retrieve history data: {ex}");
            }
            finally
            {
                // The latest request releases the loading state, including on failure. One that a
                // later request has replaced leaves it to that request.
                if (requestId == _chartRequestId)
                    _store.Dispatch(new LoadingComplete());
            }
        }

        /// <summary>
        /// Uses only the first device in the result. The presence of at least one PM reading
        /// decides between the real chart and the empty view; a null result or null lists at any
        /// level count as no data.
        /// </summary>
        private void ProcessProductHistoryResult(ProductCleanHistoryResult productCleanHistoryResult)
        {
            List<Sensors> aircareFamilySensorDataList = new List<Sensors>();

            // If there are no PM sensor values, we assume the unit was powered off or dormant during the time frame, so we'll just 
            // show zeroes for sensor data and runtime/avgVOC
            if (productCleanHistoryResult?.DevicesList?.FirstOrDefault()?.SensorsData?.PmSensorData?.Count > 0)
            {
                ShowNoRunDataView = false;

                DeviceHistory aircareDevice = productCleanHistoryResult.DevicesList.FirstOrDefault();

                // Event times of fan speed and VOC readings are rewritten to local time in place
                // on the result objects before graphing; PM readings are left as they are.
                if (aircareDevice?.SensorsData != null)
                {
                    // Convert from UTC to local time
                    aircareDevice.SensorsData.FanSpeedSensorData?.ForEach(x => x.EventTime = _dateRangeService.ToLocalOffset(x.EventTime).LocalDateTime);
                    aircareDevice.SensorsData.VocSensorData?.ForEach(x => x.EventTime = _dateRangeService.ToLocalOffset(x.EventTime).LocalDateTime);
                    aircareFamilySensorDataList.Add(aircareDevice.SensorsData);
                }

                PopulateHistoryChartData(aircareFamilySensorDataList);

                Measurement[] measurementResultList = aircareDevice?.Measurements;

                // The summary changes only when measurements exist, so with readings but no
                // measurements ProductSummary keeps its previous value.
                if (measurementResultList != null && measurementResultList.Any())
                {
                    double runtimeMins = GetMeasurementByKey(MeasurementType.totalRunTimeInMins.GetDescription(), measurementResultList);
                    double averageVOC = GetMeasurementByKey(MeasurementType.AverageVocQuality.GetDescription(), measurementResultList);

                    SetProductSummary(averageVOC, runtimeMins);
                }
            }
            else
            {
                // Empty branch: shows the no-data view, pads placeholders so the axis still spans
                // the period, resets the summary to zeros, and redraws with no fan levels.
                ShowNoRunDataView = true;
                SetEmptyChartData();
                SetProductSummary();
                InvokeRebuildChart(new List<AirFanPowerLevel>());
            }
        }

        /// <summary>
        /// Compares each key's string form with the description text and takes the first match; a
        /// missing key yields 0.
        /// </summary>
        private double GetMeasurementByKey(string key, Measurement[] measurements)
        {
            return measurements.FirstOrDefault(x => x.Key.ToString().Equals(key))?.Value ?? 0;
        }

        /// <summary>
        /// With an empty or null list the points stay as they are, which after GetChartData's Clear
        /// means empty; the chart is rebuilt either way.
        /// </summary>
        private void PopulateHistoryChartData(List<Sensors> aircareFamilySensorDataList)
        {
            if (aircareFamilySensorDataList != null && aircareFamilySensorDataList.Any())
            {
                _airPurifierDataPoints = Aircare280GraphingUtils
                    .BuildAircareHistoryDataPoints(aircareFamilySensorDataList, false);
            }

            InvokeRebuildChart(GetFanPowerLevels(aircareFamilySensorDataList));
        }

        private void InvokeRebuildChart(List<AirFanPowerLevel> fanPowerLevels)
        {
            RebuildChart?.Invoke(new Aircare280HistoryChart
            {
                ChartDataPoints = _airPurifierDataPoints,
                ChartFanPowerLevels = fanPowerLevels,
                HistoryChartMode = ChartMode,
                StartDate = StartDate.LocalDateTime,
                EndDate = EndDate.LocalDateTime
            });
        }

        /// <summary>
        /// Creates one placeholder per time bucket of the mode; month uses the actual length of
        /// StartDate's month, so a February 2024 start gives 29 points.
        /// </summary>
        private void SetEmptyChartData()
        {
            _airPurifierDataPoints.Clear();

            switch (ChartMode)
            {
                case ChartMode.DAY:
                    CreateDataPoints(24);
                    break;
                case ChartMode.WEEK:
                    CreateDataPoints(7);
                    break;
                case ChartMode.MONTH:
                    CreateDataPoints(DateTime.DaysInMonth(StartDate.Year, StartDate.Month));
                    break;
                case ChartMode.YEAR:
                    CreateDataPoints(12);
                    break;
            }
        }

        /// <summary>
        /// Points start at the local start time and carry null values; the step is one hour in day
        /// mode, one day in week and month, and one month in year. For example, day mode from
        /// midnight gives points at 00:00 through 23:00.
        /// </summary>
        private void CreateDataPoints(int length)
        {
            var pointTime = StartDate.LocalDateTime;

            for (int i = 1; i <= length; i++)
            {
                _airPurifierDataPoints.Add(new HistoryChartDataPoint
                {
                    PointTime = pointTime,
                    PointValue = null
                });

                switch (ChartMode)
                {
                    case ChartMode.DAY:
                        pointTime = pointTime.AddHours(1);
                        break;
                    case ChartMode.WEEK:
                    case ChartMode.MONTH:
                        pointTime = pointTime.AddDays(1);
                        break;
                    case ChartMode.YEAR:
                        pointTime = pointTime.AddMonths(1);
                        break;
                }
            }
        }

        private void UpdateChartModeButtonColors()
        {
            // Due to our day, week, month & year changed commands basically doing the same thing, we can bind the tapped commands once and
            // handle updating our button's text color here - not particularly glamorous but it is what it is
            DayButtonTextColor = ChartMode == ChartMode.DAY ? Color.White : ObroriaColor.InactiveWhite;
            WeekButtonTextColor = ChartMode == ChartMode.WEEK ? Color.White : ObroriaColor.InactiveWhite;
            MonthButtonTextColor = ChartMode == ChartMode.MONTH ? Color.White : ObroriaColor.InactiveWhite;
            YearButtonTextColor = ChartMode == ChartMode.YEAR ? Color.White : ObroriaColor.InactiveWhite;
        }

        /// <summary>
        /// Called with no arguments in the no-data case, so the summary shows zero VOC and zero
        /// runtime.
        /// </summary>
        private void SetProductSummary(double averageVoc = 0, double runtimeMins = 0)
        {
            ProductSummary = new DurableDataCarouselItem(_thingName, string.Empty, ModelType.Air280, averageVoc,
                runtimeMins, 0, _userService.UnitsOfMeasure, _stringProvider, _xamarinFormsDevice);
        }

        /// <summary>
        /// Returns an empty list when the first sensor set has no fan speed readings. Otherwise it
        /// flattens the fan speeds of every sensor set in order, converting each with Auto passed
        /// as the default.
        /// </summary>
        private List<AirFanPowerLevel> GetFanPowerLevels(List<Sensors> aircareSensors)
        {
            List<AirFanPowerLevel> fanPowerLevels = new List<AirFanPowerLevel>();
            Sensors sensor = aircareSensors?.FirstOrDefault();

            if (sensor?.FanSpeedSensorData == null || !sensor.FanSpeedSensorData.Any())
            {
                return fanPowerLevels;
            }

            foreach (Sensors aircareSensor in aircareSensors)
            {
                foreach (SensorData sensorData in aircareSensor.FanSpeedSensorData)
                {
                    fanPowerLevels.Add(EnumUtils<AirFanPowerLevel>.ConvertToEnumViaDeserializing(sensorData.FanSpeed, AirFanPowerLevel.Auto));
                }
            }

            return fanPowerLevels;
        }
    }
}
