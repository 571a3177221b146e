/*
 * Backs a product history screen: a chart of per-period run values, a list of commands or clean
 * cycles grouped by month and day, and formatted lifetime totals. The constructor joins the device
 * stream with the store's history-failure flag to set the current device and the error state. It
 * also builds a result stream that turns store history results into the list, summary, chart and
 * lifetime labels. The mode and date commands change the chart's range, refresh the range label
 * and call GetChartData, which dispatches a request to the store. The first request is sent from
 * whichever happens last, the device arriving or the view appearing, and `_historyDataRetrieved`
 * keeps it to once.
 */
using System.Collections.Generic;
using System.Linq;
using Obroria.Models;
using Obroria.Redux.Actions.ProductControlHistory;
using Obroria.Ui.Landing;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.RobotCore.Api.Client.Models;
using static Obroria.RobotCore.Api.Client.Models.CrosswaveCleanCyclesResult;
using static Obroria.RobotCore.Api.Client.Models.ProductsGetLifetimesResult;
using static Obroria.RobotCore.Api.Client.Models.RobotCommandHistory;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.User;
using static Obroria.Redux.Projections;

namespace Obroria.ViewModels
{
    /// <summary>
    /// The two public observables must be subscribed for their side effects to run; the property
    /// setters only raise change notifications for the view.
    /// </summary>
    public class ProductControlHistoryViewModel : ReactiveObject
    {
        /// <summary>
        /// Set to true by GetChartData and never reset after construction. It keeps the automatic
        /// first fetch from repeating, and until it is true, history results from the store are
        /// ignored.
        /// </summary>
        private bool _historyDataRetrieved;
        private readonly IAppStore _appStore;
        private readonly IStringProvider _stringProvider;
        private readonly ICultureService _cultureService;
        private readonly IThingsService _thingsService;
        private readonly IUserService _userService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly ITimezoneService _timezoneService;
        private readonly IDateRangeService _dateRangeService;

        /// <summary>
        /// Each command changes the range or mode held by HistoryDataChart, then refreshes the
        /// range label and calls GetChartData; the three mode commands do nothing when that mode is
        /// already active.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NextDateCommand;
        public ReactiveCommand<Unit, Unit> BackDateCommand;
        public ReactiveCommand<Unit, Unit> ChangeToWeekModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToMonthModeCommand;
        public ReactiveCommand<Unit, Unit> ChangeToYearModeCommand;

        /// <summary>
        /// The processing lives in a Do operator, so results are applied only while something is
        /// subscribed to this stream.
        /// </summary>
        public IObservable<ProductHistoryResult> ProductHistoryResultObservable { get; }
        /// <summary>
        /// Emits each device from the combined source; setting CurrentDevice, the summary and the
        /// error state happens as a side effect of each emission.
        /// </summary>
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; }

        /// <summary>
        /// Holds the chart mode, the current start date and the axis settings, and is shared by the
        /// commands, the range label, the request in GetChartData and the chart population.
        /// </summary>
        private HistoryСhart _historyDataChart;
        public HistoryСhart HistoryDataChart
        {
            get => _historyDataChart;
            set => this.RaiseAndSetIfChanged(ref _historyDataChart, value);
        }

        /// <summary>
        /// Replaced with a new list on every update rather than changed in place, so each
        /// assignment raises a change.
        /// </summary>
        private List<HistoryChartDataPoint> _dataPoints;
        public List<HistoryChartDataPoint> DataPoints
        {
            get => _dataPoints;
            set => this.RaiseAndSetIfChanged(ref _dataPoints, value);
        }

        /// <summary>
        /// Month groups of days, each day holding its rows. SetListRunTimeMinutes finds days in
        /// this list by month and day strings, so it must be built before the chart data is
        /// populated.
        /// </summary>
        private List<ProductHistoryMonth> _commandItemsListView = new List<ProductHistoryMonth>();
        public List<ProductHistoryMonth> CommandItemsListView
        {
            get => _commandItemsListView;
            set => this.RaiseAndSetIfChanged(ref _commandItemsListView, value);
        }

        /// <summary>
        /// The starting colours show the week button as active and the others as inactive;
        /// SetChartModeButtons sets all three together later on.
        /// </summary>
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

        /// <summary>
        /// Placeholder shown for the range label and for any lifetime value that is missing or
        /// zero.
        /// </summary>
        public static readonly string EmptyLabelText = "--";

        private string _currentDateRange = EmptyLabelText;
        public string CurrentDateRange
        {
            get => _currentDateRange;
            set => this.RaiseAndSetIfChanged(ref _currentDateRange, value);
        }

        private string _lifeTimeDuration = EmptyLabelText;
        public string LifeTimeDuration

        {
            get => _lifeTimeDuration;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeDuration, value);
        }

        private string _lifeTimeDistance = EmptyLabelText;
        public string LifeTimeDistance
        {
            get => _lifeTimeDistance;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeDistance, value);
        }

        private string _lifeTimeSessions = EmptyLabelText;
        /// <summary>
        /// Holds the formatted lifetime clean count, for example the count with a singular or
        /// plural unit, or the placeholder when the count is zero or missing.
        /// </summary>
        public string LifeTimeCleans
        {
            get => _lifeTimeSessions;
            set => this.RaiseAndSetIfChanged(ref _lifeTimeSessions, value);
        }

        private DurableDataCarouselItem _productSummary;
        public DurableDataCarouselItem ProductSummary
        {
            get => _productSummary;
            set => this.RaiseAndSetIfChanged(ref _productSummary, value);
        }

        private ConnectedDevice _currentDevice;
        public ConnectedDevice CurrentDevice
        {
            get => _currentDevice;
            set => this.RaiseAndSetIfChanged(ref _currentDevice, value);
        }

        private bool _showEmptyHistory;

        public bool ShowEmptyHistory
        {
            get => _showEmptyHistory;
            set => this.RaiseAndSetIfChanged(ref _showEmptyHistory, value);
        }

        private bool _hasHistoryChartError;

        public bool HasHistoryChartError
        {
            get => _hasHistoryChartError;
            set => this.RaiseAndSetIfChanged(ref _hasHistoryChartError, value);
        }

        /// <summary>
        /// Lowered to 0.2 while history retrieval has failed and restored to 1 otherwise, in the
        /// device callback.
        /// </summary>
        private float _historyChartOpacity = 1f;
        public float HistoryChartOpacity
        {
            get => _historyChartOpacity;
            set => this.RaiseAndSetIfChanged(ref _historyChartOpacity, value);
        }

        private bool _viewAppearing;
        public bool ViewAppearing
        {
            get => _viewAppearing;
            // The fetch check uses the incoming value before the field is stored. When the view
            // appears after a device with a thing name is known, this is what sends the first
            // request; the device callback covers the reverse order.
            set
            {
                if (value && !_historyDataRetrieved && CurrentDevice != null && !string.IsNullOrEmpty(CurrentDevice.ThingName))
                {
                    GetChartData();
                }
                this.RaiseAndSetIfChanged(ref _viewAppearing, value);
            }
        }

        public ProductControlHistoryViewModel(
            IAppStore store,
            IStringProvider stringProvider,
            ICultureService cultureService,
            IThingsService thingsService,
            IUserService userService,
            IXamarinFormsDevice xamarinFormsDevice,
            string thingName,
            ITimezoneService timezoneService,
            IDateRangeService dateRangeService)
        {
            _appStore = store;
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _thingsService = thingsService;
            _userService = userService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _timezoneService = timezoneService;
            _dateRangeService = dateRangeService;

            // The chart must exist before SetChartDefaults, because that method reads the chart's
            // mode and start date for the range label.
            HistoryDataChart = new HistoryСhart(_cultureService, _stringProvider);
            // This runs before any device arrives, so the summary here carries empty names and the
            // IconPet fallback model.
            SetChartDefaults();

            _historyDataRetrieved = false;

            // The plural and singular lifetime session units are read once here and captured by
            // the result handler below.
            var lifeTimeSessionsUnits = _stringProvider.GetString("history_chart_lifetime_sessions_units");
            var lifeTimeSessionUnits = _stringProvider.GetString("history_chart_lifetime_session_units");

            // CombineLatest emits only after both the device stream and the failure flag have
            // produced a value, then again whenever either changes.
            CurrentDeviceObservable = Observable.CombineLatest(
                _thingsService.ThingObservable(thingName),
                store.Observe<bool>(RetrieveHistoryFailed),
                (device, historyFailed) =>
                {
                    if (device != null)
                    {
                        // A zero-valued summary is built only for the first device; later device
                        // updates keep whatever summary the result handler has set since.
                        if (CurrentDevice == null)
                        {
                            ProductSummary = new DurableDataCarouselItem(
                                device.ThingName,
                                device.Name,
                                device.ProductType?.ModelType ?? ModelType.IconPet,
                                0f,
                                0f,
                                0f,
                                _userService.UnitsOfMeasure,
                                _stringProvider,
                                _xamarinFormsDevice
                            );
                        }

                        CurrentDevice = device;

                        // Covers the case where the view is already appearing when the device
                        // arrives. The retrieved flag stops later device updates from requesting
                        // again.
                        if (!_historyDataRetrieved && ViewAppearing && CurrentDevice != null && !string.IsNullOrEmpty(CurrentDevice.ThingName))
                        {
                            GetChartData();
                        }
                    }

                    // Applied on every emission, including ones where the device is null.
                    HasHistoryChartError = historyFailed;
                    HistoryChartOpacity = historyFailed ? 0.2f : 1;

                    return device;
                }
            );

            ProductHistoryResultObservable = store
                .Observe(HistoryResults)
                .Do(result =>
                {
                    // Results that arrive while the view is not appearing, or before any request
                    // was made, are not applied at all.
                    if (ViewAppearing && _historyDataRetrieved)
                    {
                        if (result != null)
                        {
                            // Robot command history takes priority over CrossWave clean cycles,
                            // and in both cases only the first device in the list is used.
                            if (result.robotCommandHistoryResult != null && result.robotCommandHistoryResult.DevicesList != null && result.robotCommandHistoryResult.DevicesList.Count > 0)
                            {
                                var commands = result.robotCommandHistoryResult.DevicesList.FirstOrDefault().Commands;
                                SetCommandsListDataRobot(commands);
                            }
                            else if (result.crosswaveCleanCyclesResult != null && result.crosswaveCleanCyclesResult.DevicesList != null && result.crosswaveCleanCyclesResult.DevicesList.Count > 0)
                            {
                                var days = result.crosswaveCleanCyclesResult.DevicesList.FirstOrDefault().Days;
                                SetCommandsListDataCW(days);
                            }
                            else
                            {
                                // Neither source has entries, so the list is emptied.
                                CommandItemsListView = new List<ProductHistoryMonth>();
                                this.RaisePropertyChanged(nameof(CommandItemsListView));
                            }

                            //  ProductClean History
                            if (result.productCleanHistoryResult != null && result.productCleanHistoryResult.DevicesList != null && result.productCleanHistoryResult.DevicesList.Count > 0)
                            {
                                var modelType = CurrentDevice?.ProductType?.ModelType ?? ModelType.IconPet;
                                var productHistory = result.productCleanHistoryResult.DevicesList.FirstOrDefault();
                                var cleanCount = productHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.CleanCount);
                                // True only when Days is present but empty; a null Days leaves the
                                // flag false even though the chart then gets no points.
                                ShowEmptyHistory = productHistory.Days != null && !productHistory.Days.Any();

                                // The three numeric summary slots mean different things by model:
                                // CrossWave models get clean count, rinse count and average
                                // minutes. Every other model gets duration minutes, distance in
                                // feet and clean count. Any missing measurement becomes 0.
                                switch (modelType)
                                {
                                    case ModelType.CrossWave3:
                                    case ModelType.CrossWaveX7:

                                        var rinseCount = productHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.RinseCount);
                                        var averageRunTimeMinutes = productHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.AverageMinutes);

                                        ProductSummary = new DurableDataCarouselItem(
                                            CurrentDevice?.ThingName ?? string.Empty,
                                            CurrentDevice?.Name ?? string.Empty,
                                            modelType,
                                            cleanCount?.Value ?? 0f,
                                            rinseCount?.Value ?? 0f,
                                            averageRunTimeMinutes?.Value ?? 0f,
                                            _userService.UnitsOfMeasure,
                                            _stringProvider,
                                            _xamarinFormsDevice
                                        );
                                        break;

                                    default:
                                        var durationMinutes = productHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.DurationMinutes);
                                        var distanceFeet = productHistory.Measurements?.FirstOrDefault(measurement => measurement.Key == MeasurementType.DistanceFeet);

                                        ProductSummary = new DurableDataCarouselItem(
                                            CurrentDevice?.ThingName ?? string.Empty,
                                            CurrentDevice?.Name ?? string.Empty,
                                            modelType,
                                            durationMinutes?.Value ?? 0f,
                                            distanceFeet?.Value ?? 0f,
                                            cleanCount?.Value ?? 0f,
                                            _userService.UnitsOfMeasure,
                                            _stringProvider,
                                            _xamarinFormsDevice
                                        );
                                        break;
                                }

                                // This must come after the command list was built above, because
                                // it adds each day's run value into the matching list day.
                                PopulateHistoryChartData(productHistory);
                            }
                            else
                            {
                                // No clean history: the summary is rebuilt with zeros and the
                                // chart is cleared, while the command list built above is kept.
                                ShowEmptyHistory = true;
                                ProductSummary = new DurableDataCarouselItem(
                                    CurrentDevice?.ThingName ?? string.Empty,
                                    CurrentDevice?.Name ?? string.Empty,
                                    CurrentDevice?.ProductType?.ModelType ?? ModelType.IconPet,
                                    0f,
                                    0f,
                                    0f,
                                    _userService.UnitsOfMeasure,
                                    _stringProvider,
                                    _xamarinFormsDevice
                                );
                                DataPoints = HistoryDataChart.GetClearedChartData();
                            }

                            // ProductGetLifetimes
                            if (result.productsGetLifetimesResult != null && result.productsGetLifetimesResult.DevicesList != null && result.productsGetLifetimesResult.DevicesList.Count > 0)
                            {
                                var lifeTimeData = result?.productsGetLifetimesResult?.DevicesList.FirstOrDefault()?.LifeTimeData;

                                SetLifeTimeDuration(lifeTimeData.DurationMinutes ?? 0);
                                SetLifeTimeDistance(lifeTimeData.DistanceFeet ?? 0);
                                // The singular unit is used only when the count is exactly 1. A
                                // count of 1 shows the count with the singular unit, 5 shows it
                                // with the plural unit, and 0 or a missing count shows the
                                // placeholder.
                                var lifeTimeSessionsTxt = lifeTimeData.CleanCount.HasValue && lifeTimeData.CleanCount.Value == 1 ? lifeTimeSessionUnits : lifeTimeSessionsUnits;
                                LifeTimeCleans = lifeTimeData.CleanCount.HasValue && lifeTimeData.CleanCount.Value != 0 ? $"{lifeTimeData.CleanCount} {lifeTimeSessionsTxt}" : EmptyLabelText;
                            }
                        }
                        else
                        {
                            // A null result only clears the chart; the list, summary and lifetime
                            // labels stay as they were.
                            DataPoints = HistoryDataChart.GetClearedChartData();
                        }
                        // Month mode spaces x-axis labels every 7 points; week and year modes
                        // label every point.
                        HistoryDataChart.ChartXAxisInterval = HistoryDataChart.CurrentChartMode == HistoryСhart.ChartMode.MONTH ? 7 : 1;
                    }
                });

            // Only week mode moves the start date, snapping it to the start of its week before the
            // label and request use it; month and year modes keep the current start date.
            ChangeToWeekModeCommand = ReactiveCommand.Create(() =>
            {
                if (!HistoryDataChart.CurrentChartMode.Equals(HistoryСhart.ChartMode.WEEK))
                {
                    HistoryDataChart.CurrentChartMode = HistoryСhart.ChartMode.WEEK;
                    SetChartModeButtons(HistoryСhart.ChartMode.WEEK);
                    HistoryDataChart.CurrentStartDate = DateUtils.GetStartOfWeek(HistoryDataChart.CurrentStartDate);
                    SetCurrentDateRangeLabel();
                    GetChartData();
                }
            });

            ChangeToMonthModeCommand = ReactiveCommand.Create(() =>
            {
                if (!HistoryDataChart.CurrentChartMode.Equals(HistoryСhart.ChartMode.MONTH))
                {
                    HistoryDataChart.CurrentChartMode = HistoryСhart.ChartMode.MONTH;
                    SetChartModeButtons(HistoryСhart.ChartMode.MONTH);
                    SetCurrentDateRangeLabel();
                    GetChartData();
                }
            });

            ChangeToYearModeCommand = ReactiveCommand.Create(() =>
            {
                if (!HistoryDataChart.CurrentChartMode.Equals(HistoryСhart.ChartMode.YEAR))
                {
                    HistoryDataChart.CurrentChartMode = HistoryСhart.ChartMode.YEAR;
                    SetChartModeButtons(HistoryСhart.ChartMode.YEAR);
                    SetCurrentDateRangeLabel();
                    GetChartData();
                }
            });

            // Back and next do not check the mode; the chart moves its own range, and the label
            // and request then read the new start date.
            BackDateCommand = ReactiveCommand.Create(() =>
            {
                HistoryDataChart.SetPreviousDateRange();
                SetCurrentDateRangeLabel();
                GetChartData();
            });

            NextDateCommand = ReactiveCommand.Create(() =>
            {
                HistoryDataChart.SetNextDateRange();
                SetCurrentDateRangeLabel();
                GetChartData();
            });
        }

        /// <summary>
        /// Resets the visible state to placeholders: an empty summary, placeholder lifetime labels,
        /// no chart points, a fresh range label and an empty command list.
        /// </summary>
        private void SetChartDefaults()
        {
            ProductSummary = new DurableDataCarouselItem(
                CurrentDevice?.ThingName ?? string.Empty,
                CurrentDevice?.Name ?? string.Empty,
                CurrentDevice?.ProductType?.ModelType ?? ModelType.IconPet,
                0f,
                0f,
                0f,
                _userService.UnitsOfMeasure,
                _stringProvider,
                _xamarinFormsDevice
            );
            LifeTimeDuration = LifeTimeDistance = LifeTimeCleans = EmptyLabelText;
            DataPoints = new List<HistoryChartDataPoint>();
            SetCurrentDateRangeLabel();
            // An empty command list produces an empty CommandItemsListView, so the list binding
            // has a value before any result arrives.
            SetCommandsListDataRobot(new List<CleanCommand>());
        }

        /// <summary>
        /// The flag is set first, so a result arriving during the dispatch is not discarded by the
        /// result handler. Start and end come from the date range service for the current mode and
        /// start date, converted to UTC. The request names a single thing, or an empty string with
        /// no device, and falls back to IconPet for the model. Its outcome comes back through the
        /// store's HistoryResults projection.
        /// </summary>
        public void GetChartData()
        {
            _historyDataRetrieved = true;

            var startDate = _dateRangeService.FormatStartDateOffset(HistoryDataChart.CurrentChartMode, HistoryDataChart.CurrentStartDate).UtcDateTime;
            var endDate = _dateRangeService.FormatEndDateOffset(HistoryDataChart.CurrentChartMode, HistoryDataChart.CurrentStartDate).UtcDateTime;

            _appStore.Dispatch(new ProductHistoryRequested(
                new List<string> { CurrentDevice?.ThingName ?? string.Empty },
                startDate,
                endDate,
                CurrentDevice?.ProductType?.ModelType ?? ModelType.IconPet
            ));
        }

        /// <summary>
        /// Groups robot commands by localized month name, then by formatted day, in the order they
        /// are first seen. Each command is converted to local time before its month, day and time
        /// text are taken.
        /// </summary>
        private void SetCommandsListDataRobot(List<CleanCommand> commands)
        {
            var itemSource = new List<ProductHistoryMonth>();
            for (var i = 0; i < commands.Count; i++)
            {
                var command = commands[i];
                var localTime = command.IssuedAtRobotTZ.ToLocalTime();
                var month = DateUtils.GetMonthName(_cultureService, localTime);
                var day = DateUtils.GetFormattedDay(_cultureService, localTime);
                CleanCommandType? nextCommandType = null;

                // The entry after this one in the list is passed as the naming helpers'
                // previousCommandType, so a Clean whose following list entry is Pause is shown as
                // a resume. The last entry has none and always counts as a start.
                if (i + 1 < commands.Count)
                {
                    nextCommandType = commands[i + 1].CommandType;
                }

                var icon = GetCommandIcon(command.CommandType, nextCommandType);
                var name = GetCommandName(command.CommandType, nextCommandType);

                // Command types the helpers do not map return a null icon and an empty name, and
                // are left out of the list.
                if (icon != null && !string.IsNullOrEmpty(name))
                {
                    // This method and the CrossWave list fall back to IconSpinDX when the device
                    // has no model, unlike the IconPet fallback used elsewhere.
                    var modelType = CurrentDevice?.ProductType?.ModelType ?? ModelType.IconSpinDX;

                    var time = GetDeviceTimeFormat(localTime);
                    var commandInfo = new CleaningCommand(icon, time, name, _appStore, modelType, false);
                    var cleanDate = new ProductHistoryDay(day, new List<CleaningCommand> { commandInfo }, _appStore);

                    // Linear search by month name string, then by day string, within that month: a
                    // matching day gets the command added, otherwise the prepared day is appended
                    // to the month, and an unmatched month starts a new group.
                    var historyGroupExists = false;
                    foreach (var item in itemSource)
                    {
                        if (item.Month.Equals(month))
                        {
                            historyGroupExists = true;
                            var historyGroupDateItemExists = false;
                            foreach (var productHistoryDay in item.CleanDates)
                            {
                                if (productHistoryDay.Date.Equals(day))
                                {
                                    productHistoryDay.Commands.Add(commandInfo);
                                    historyGroupDateItemExists = true;
                                    break;
                                }
                            }

                            if (!historyGroupDateItemExists)
                            {
                                item.CleanDates.Add(cleanDate);
                            }
                        }
                    }

                    if (!historyGroupExists)
                    {
                        itemSource.Add(new ProductHistoryMonth(month, new List<ProductHistoryDay> { cleanDate }));
                    }
                }
            }

            CommandItemsListView = itemSource;
            this.RaisePropertyChanged(nameof(CommandItemsListView));
        }

        /// <summary>
        /// Formatting of the time text is left entirely to the timezone service.
        /// </summary>
        public string GetDeviceTimeFormat(DateTime time)
        {
            return _timezoneService.ConvertToDeviceTimeFormat(time);
        }

        /// <summary>
        /// Builds the CrossWave list: each cycle day becomes one list day with three rows, run
        /// time, formula amount and dirty tank count, grouped by month name. Unlike the robot list,
        /// days with the same day string are not merged, so each input day becomes its own entry.
        /// </summary>
        private void SetCommandsListDataCW(List<Obroria.RobotCore.Api.Client.Models.CrosswaveCleanCyclesResult.Day> days)
        {
            var itemSource = new List<ProductHistoryMonth>();
            var modelType = CurrentDevice?.ProductType?.ModelType ?? ModelType.IconSpinDX;
            foreach (var day in days)
            {
                var date = DateUtils.ConvertUnixTimeStamp(day.TimeStamp);
                var month = DateUtils.GetMonthName(_cultureService, date);
                var clanDate = DateUtils.GetFormattedDay(_cultureService, date);
                // Imperial users see the raw formula value with an upper-cased ounces
                // abbreviation; other units pass it through GetMetricVolumeUnit and use the
                // millilitre abbreviation.
                var formulaAmount = _userService.UnitsOfMeasure == UnitsOfMeasure.Imperial ? day.Formula : UnitConversionUtils.GetMetricVolumeUnit(day.Formula, true);
                var formulaUnitOfMeasureString = _userService.UnitsOfMeasure == UnitsOfMeasure.Imperial ? _stringProvider.GetString("unit_ounces_abbr").ToUpper() : _stringProvider.GetString("unit_milliliter_abbr");
                var formulaAmountString = string.Format(_stringProvider.GetString("crosswave_formula_amount"), formulaUnitOfMeasureString);

                // Only the formula row passes true as the final CleaningCommand argument; the run
                // time and dirty tank rows pass false.
                var runTime = new CleaningCommand(ImageSource.FromFile("icon_cyan_time"), GetFormattedMinutes(day.Minutes), _stringProvider.GetString("history_chart_lifetime_duration_units_minutes"), _appStore, modelType, false);
                var formula = new CleaningCommand(ImageSource.FromFile("icon_cyan_formula"), formulaAmount.ToString(), formulaAmountString, _appStore, modelType, true);
                var dirtyTanks = new CleaningCommand(ImageSource.FromFile("icon_cyan_dirty_tank"), day.DirtyTanks.ToString(), _stringProvider.GetString("crosswave_product_history_dirty_tank"), _appStore, modelType, false);

                var cleanDate = new ProductHistoryDay(clanDate, new List<CleaningCommand> { runTime, formula, dirtyTanks }, _appStore);
                var historyGroupExists = false;
                foreach (var productHistoryMonth in itemSource)
                {
                    if (productHistoryMonth.Month.Equals(month))
                    {
                        historyGroupExists = true;
                        productHistoryMonth.CleanDates.Add(cleanDate);
                    }
                }

                if (!historyGroupExists)
                {
                    itemSource.Add(new ProductHistoryMonth(month, new List<ProductHistoryDay> { cleanDate }));
                }
            }

            CommandItemsListView = itemSource;
            this.RaisePropertyChanged(nameof(CommandItemsListView));
        }

        /// <summary>
        /// Exactly one of the three buttons is white, the one for the given mode; the other two get
        /// the inactive colour.
        /// </summary>
        private void SetChartModeButtons(HistoryСhart.ChartMode chartMode)
        {
            WeekButtonTextColor = (chartMode == HistoryСhart.ChartMode.WEEK) ? Color.White : ObroriaColor.InactiveWhite;
            MonthButtonTextColor = (chartMode == HistoryСhart.ChartMode.MONTH) ? Color.White : ObroriaColor.InactiveWhite;
            YearButtonTextColor = (chartMode == HistoryСhart.ChartMode.YEAR) ? Color.White : ObroriaColor.InactiveWhite;
        }

        /// <summary>
        /// Formats lifetime minutes. 0 gives the placeholder; 120 gives 2 with the plural hour
        /// unit, 60 gives 1 with the singular; 90 gives 1.5 hours. 62 rounds to 1.0 and takes the
        /// singular hour. Under 60, minutes are rounded to whole numbers, so 59.6 shows as 60
        /// minutes. Math.Round rounds halves to even, so 0.4 and 0.5 both become 0 and show the
        /// placeholder.
        /// </summary>
        private void SetLifeTimeDuration(double time)
        {
            var lifeTimeDurationUnitsMinutes = _stringProvider.GetString("history_chart_lifetime_duration_units_minutes");
            var lifeTimeDurationUnitsMinute = _stringProvider.GetString("history_chart_lifetime_duration_units_minute");
            var lifeTimeDurationUnitsHours = _stringProvider.GetString("history_chart_lifetime_duration_units_hours");
            var lifeTimeDurationUnitsHour = _stringProvider.GetString("history_chart_lifetime_duration_units_hour");

            if (time.Equals(0))
            {
                LifeTimeDuration = EmptyLabelText;
            }
            else if (time >= 60 && time % 60 == 0)
            {
                var time2 = (time / 60).ToString();
                var durationTypeTxt = time2.Equals("1") ? lifeTimeDurationUnitsHour : lifeTimeDurationUnitsHours;
                LifeTimeDuration = $"{time2} {durationTypeTxt}";
            }
            else if (time >= 60)
            {
                var time2 = Math.Round(time / 60, 1);
                var durationTypeTxt = time2.Equals(1f) ? lifeTimeDurationUnitsHour : lifeTimeDurationUnitsHours;
                LifeTimeDuration = (time2.Equals(0)) ? EmptyLabelText : $"{time2} {durationTypeTxt}";
            }
            else
            {
                var time2 = Math.Round(time);
                var durationTypeTxt = time2.Equals(1) ? lifeTimeDurationUnitsMinute : lifeTimeDurationUnitsMinutes;
                LifeTimeDuration = (time2.Equals(0)) ? EmptyLabelText : $"{time2} {durationTypeTxt}";
            }
        }

        /// <summary>
        /// Input is always feet. A zero distance shows the placeholder; metric users get the
        /// distance converted to meters, and both the number and its unit label come from
        /// UnitConversionUtils for that amount.
        /// </summary>
        private void SetLifeTimeDistance(double distanceFeet)
        {
            var unitOfMeasure = _userService.UnitsOfMeasure;

            if (distanceFeet.Equals(0))
            {
                LifeTimeDistance = EmptyLabelText;
            }
            else if (unitOfMeasure == UnitsOfMeasure.Metric)
            {
                var distanceMeters = UnitConversionUtils.ConvertFeetToMeters(distanceFeet);
                LifeTimeDistance = $"{UnitConversionUtils.GetMetricDistance(distanceMeters)} {UnitConversionUtils.GetMetricDistanceUnitsLabel(_stringProvider, distanceMeters)}";
            }
            else
            {
                LifeTimeDistance = $"{UnitConversionUtils.GetImperialDistance(distanceFeet)} {UnitConversionUtils.GetImperialDistanceUnitsLabel(_stringProvider, distanceFeet)}";
            }
        }


        /// <summary>
        /// Adds a day's rounded chart value to the run time of the first list day whose month and
        /// day strings match the given date; with no match nothing changes. The singular minute
        /// label is set when the value added is exactly 1, and nothing here sets it back to plural.
        /// </summary>
        private void SetListRunTimeMinutes(DateTime date, int value)
        {
            var month = DateUtils.GetMonthName(_cultureService, date);
            var day = DateUtils.GetFormattedDay(_cultureService, date);

            foreach (var item in CommandItemsListView)
            {
                if (item.Month.Equals(month))
                {
                    foreach (var productHistoryDay in item.CleanDates)
                    {
                        if (productHistoryDay.Date.Equals(day))
                        {
                            if (value == 1)
                            {
                                productHistoryDay.runTimeUnits = _stringProvider.GetString("history_chart_command_run_time_units_minute");
                            }
                            productHistoryDay.RunTime += value;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All description strings are looked up on each call. Clean reads as resumed only when the
        /// given neighbour type is Pause. Types not listed return an empty string, which makes the
        /// caller skip the command.
        /// </summary>
        private string GetCommandName(CleanCommandType commandType, CleanCommandType? previousCommandType = null)
        {
            var cleanStarted = _stringProvider.GetString("command_start_clean_desc");
            var cleanResumed = _stringProvider.GetString("command_resume_clean_desc");
            var cleanPaused = _stringProvider.GetString("command_pause_clean_desc");
            var sleeping = _stringProvider.GetString("command_sleeping_desc");
            var sentToDock = _stringProvider.GetString("command_send_to_dock_desc");
            var stuck = _stringProvider.GetString("command_stuck_desc");
            var schedStarted = _stringProvider.GetString("command_shedule_start_desc");
            var schedStopped = _stringProvider.GetString("command_shedule_stop_desc");
            var schedError = _stringProvider.GetString("command_shedule_error_desc");

            switch (commandType)
            {
                case CleanCommandType.Clean:
                    return previousCommandType != null && previousCommandType.Equals(CleanCommandType.Pause) ? cleanResumed : cleanStarted;
                case CleanCommandType.Pause:
                    return cleanPaused;
                case CleanCommandType.Sleep:
                    return sleeping;
                case CleanCommandType.Dock:
                    return sentToDock;
                case CleanCommandType.Stuck:
                    return stuck;
                case CleanCommandType.ScheduleStart:
                    return schedStarted;
                case CleanCommandType.ScheduleStop:
                    return schedStopped;
                case CleanCommandType.ScheduleError:
                    return schedError;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sleep and ScheduleStop share the stop icon, Stuck and ScheduleError share the stuck
        /// icon, and Clean and ScheduleStart share the start icon unless Clean follows the resume
        /// rule. Any other type gives null.
        /// </summary>
        ImageSource GetCommandIcon(CleanCommandType commandType, CleanCommandType? previousCommandType = null)
        {
            switch (commandType)
            {
                case CleanCommandType.Clean:
                    return previousCommandType != null && previousCommandType.Equals(CleanCommandType.Pause) ? ImageSource.FromFile("iconCyanResume") : ImageSource.FromFile("icon_cyan_start");
                case CleanCommandType.Dock:
                    return ImageSource.FromFile("iconCyanDock");
                case CleanCommandType.Pause:
                    return ImageSource.FromFile("iconCyanPause");
                case CleanCommandType.Sleep:
                    return ImageSource.FromFile("icon_cyan_stop");
                case CleanCommandType.Stuck:
                    return ImageSource.FromFile("iconCyanStuck");
                case CleanCommandType.ScheduleStart:
                    return ImageSource.FromFile("icon_cyan_start");
                case CleanCommandType.ScheduleStop:
                    return ImageSource.FromFile("icon_cyan_stop");
                case CleanCommandType.ScheduleError:
                    return ImageSource.FromFile("iconCyanStuck");
            }
            return null;
        }

        /// <summary>
        /// Week mode spans the start date plus six days. When both ends fall in one month, the
        /// month is shown once with the two day numbers. A start on day 29 of a 31-day month ends
        /// on day 4 of the next month, so both shortened month names appear. Month mode shows the
        /// full upper-cased month name; year mode shows the start year and the following year.
        /// </summary>
        public void SetCurrentDateRangeLabel()
        {
            switch (HistoryDataChart.CurrentChartMode)
            {
                case HistoryСhart.ChartMode.WEEK:

                    var weekEnd = HistoryDataChart.CurrentStartDate.AddDays(6);

                    if (HistoryDataChart.CurrentStartDate.Month == weekEnd.Month)
                    {
                        CurrentDateRange = string.Format("{0} {1} - {2}",
                                                         DateUtils.GetShortenedMonthName(_cultureService, HistoryDataChart.CurrentStartDate).ToUpper(),
                                                         HistoryDataChart.CurrentStartDate.Day,
                                                         weekEnd.Day);
                    }
                    else
                    {
                        CurrentDateRange = string.Format("{0} {1} - {2} {3}",
                                                         DateUtils.GetShortenedMonthName(_cultureService, HistoryDataChart.CurrentStartDate).ToUpper(),
                                                         HistoryDataChart.CurrentStartDate.Day,
                                                         DateUtils.GetShortenedMonthName(_cultureService, weekEnd).ToUpper(),
                                                         weekEnd.Day);
                    }

                    break;

                case HistoryСhart.ChartMode.MONTH:

                    CurrentDateRange = DateUtils.GetMonthName(_cultureService, HistoryDataChart.CurrentStartDate).ToUpper();

                    break;

                case HistoryСhart.ChartMode.YEAR:

                    CurrentDateRange = string.Format("{0} - {1}",
                                                     HistoryDataChart.CurrentStartDate.Year,
                                                     HistoryDataChart.CurrentStartDate.Year + 1);

                    break;
            }
        }

        /// <summary>
        /// Rebuilds the chart from clean history. With no days, or no positive total, the axis
        /// keeps the default of 90 with steps of 30. Each day's value is rounded to a whole number,
        /// added to that day's run time in the command list, and added to the height of the slot
        /// chosen by mode.
        /// </summary>
        private void PopulateHistoryChartData(DeviceHistory newDeviceHistory)
        {
            HistoryDataChart.ChartYAxisMaxValue = 90;
            HistoryDataChart.ChartYAxisIncrementInterval = 30;

            var chartData = HistoryDataChart.GetClearedChartData();

            var maxDataPointValue = 0;

            if (newDeviceHistory.Days != null && newDeviceHistory.Days.Count != 0)
            {
                foreach (var day in newDeviceHistory.Days)
                {
                    var index = 0;
                    var value = (int)Math.Round(day.Value ?? 0, 0);

                    SetListRunTimeMinutes(day.Date, value);

                    switch (HistoryDataChart.CurrentChartMode)
                    {
                        case HistoryСhart.ChartMode.WEEK:
                            // DayOfWeek counts from Sunday as 0, so week slots run Sunday through
                            // Saturday.
                            index = (int)day.Date.DayOfWeek;
                            break;
                        case HistoryСhart.ChartMode.MONTH:
                            index = day.Date.Day - 1;
                            break;
                        // Year slots count months from the start month. The start month in the
                        // start year is slot 0 and the same month in another year is the last
                        // slot. For a start month of 4, month 6 gives 12 - 4 + 6 = 14, reduced to
                        // 2, and month 2 gives 10.
                        case HistoryСhart.ChartMode.YEAR:

                            var startMonth = HistoryDataChart.CurrentStartDate.Month;
                            var startYear = HistoryDataChart.CurrentStartDate.Year;

                            if (startMonth.Equals(day.Date.Month) && startYear.Equals(day.Date.Year))
                            {
                                index = 0;
                            }
                            else if (startMonth.Equals(day.Date.Month) && !startYear.Equals(day.Date.Year))
                            {
                                index = chartData.Count - 1;
                            }
                            else
                            {
                                index = 12 - HistoryDataChart.CurrentStartDate.Month + day.Date.Month;
                                if (index > 12)
                                {
                                    index -= 12;
                                }
                            }
                            break;
                    }

                    // Indexes past the end of the cleared chart data are dropped, so values
                    // outside the chart's slots add nothing.
                    if (chartData.Count > index)
                    {
                        chartData[index].Height += value;

                        if (chartData[index].Height > maxDataPointValue)
                        {
                            maxDataPointValue = chartData[index].Height;
                        }
                    }
                }

                // The axis maximum is the largest height rounded up to a multiple of 15, split
                // into three steps. A peak of 47 gives 60 with steps of 20, 45 stays 45 with steps
                // of 15, and 5 becomes 15 with steps of 5.
                if (maxDataPointValue > 0)
                {
                    var remainder = maxDataPointValue % 15 > 0;
                    var factor = maxDataPointValue / 15 + (remainder ? 1 : 0);
                    maxDataPointValue = 15 * factor;

                    HistoryDataChart.ChartYAxisIncrementInterval = maxDataPointValue / 3;
                    HistoryDataChart.ChartYAxisMaxValue = maxDataPointValue;

                    foreach (var chartDataPoint in chartData)
                    {
                        // MaxHeight is the space left above each bar up to the axis maximum.
                        chartDataPoint.MaxHeight = HistoryDataChart.ChartYAxisMaxValue - chartDataPoint.Height;
                    }
                }
            }

            DataPoints = chartData;
        }

        /// <summary>
        /// Formats run minutes for the CrossWave list. Zero and whole values print as they are, so
        /// 12 gives "12". Fractions round to one decimal, so 12.34 gives "12.3", and a value such
        /// as 0.04 that rounds to zero gives "0".
        /// </summary>
        private string GetFormattedMinutes(double time)
        {
            if (time.Equals(0))
            {
                return "0";
            }

            if (time % 1 == 0)
            {
                return time.ToString();
            }

            var finalNumber = Math.Round(time, 1);

            return finalNumber.Equals(0) ? "0" : finalNumber.ToString();
        }
    }
}
