/*
 * Keeps the state of the history chart as ReactiveUI properties: display mode, start date of the
 * shown range and the axis scales. Changing any of these notifies bound views. The navigation
 * methods shift the start date by one range of the current mode. GetClearedChartData builds
 * zero-height labelled points for that mode and range. The points' own setters raise no change
 * notifications.
 */
using System;
using System.Collections.Generic;
using ReactiveUI;
using Obroria.Utils;
using Obroria.Internationalization;

namespace Obroria.Models
{
    /// <summary>
    /// Model for the chart on History page.
    /// </summary>
    public class HistoryСhart : ReactiveObject
    {
        /// <summary>
        /// None of the methods below has a DAY case, so in DAY mode navigation leaves the date
        /// unchanged and GetClearedChartData returns an empty list.
        /// </summary>
        public enum ChartMode
        {
            DAY,
            WEEK,
            MONTH,
            YEAR
        }

        public enum ChartDirection
        {
            PREVIOUS,
            NEXT
        }

        private ICultureService _cultureService;
        private IStringProvider _stringProvider;

        public HistoryСhart(ICultureService cultureService, IStringProvider stringProvider)
        {
            // Moves the default start date (today) back to the start of its week, to match the
            // default WEEK mode.
            CurrentStartDate = DateUtils.GetStartOfWeek(CurrentStartDate);
            _cultureService = cultureService;
            _stringProvider = stringProvider;
        }

        private DateTime _currentStartDate = DateTime.Now;
        public DateTime CurrentStartDate 
        { 
            get => _currentStartDate; 
            set => this.RaiseAndSetIfChanged(ref _currentStartDate, value); 
        }

        private ChartMode _currentChartMode = ChartMode.WEEK;
        public ChartMode CurrentChartMode
        {
            get => _currentChartMode; 
            set => this.RaiseAndSetIfChanged(ref _currentChartMode, value);
        }

        /// <summary>
        /// Each point made by GetClearedChartData copies this value into MaxHeight when it is
        /// created, so later changes don't reach existing points.
        /// </summary>
        private double _chartYAxisMaxValue = 90;
        public double ChartYAxisMaxValue
        {
            get => _chartYAxisMaxValue;
            set => this.RaiseAndSetIfChanged(ref _chartYAxisMaxValue, value);
        }

        /// <summary>
        /// The default step of 30 splits the default maximum of 90 into three equal intervals.
        /// </summary>
        private double _chartYAxisIncrementInterval = 30.0;
        public double ChartYAxisIncrementInterval
        {
            get => _chartYAxisIncrementInterval;
            set => this.RaiseAndSetIfChanged(ref _chartYAxisIncrementInterval, value);
        }

        private double _chartXAxisInterval = 1;
        public double ChartXAxisInterval
        {
            get => _chartXAxisInterval;
            set => this.RaiseAndSetIfChanged(ref _chartXAxisInterval, value);
        }

        /// <summary>
        /// The date is never realigned, so AddMonths clamping applies: one month after a 31st lands
        /// on the last day of the shorter next month.
        /// </summary>
        public void SetNextDateRange()
        {
            switch (CurrentChartMode)
            {
                case ChartMode.WEEK:
                    CurrentStartDate = CurrentStartDate.AddDays(7);
                    break;
                case ChartMode.MONTH:
                    CurrentStartDate = CurrentStartDate.AddMonths(1);
                    break;
                case ChartMode.YEAR:
                    CurrentStartDate = CurrentStartDate.AddYears(1);
                    break;
            }
        }

        public void SetPreviousDateRange()
        {
            switch (CurrentChartMode)
            {
                case ChartMode.WEEK:
                    CurrentStartDate = CurrentStartDate.AddDays(-7);
                    break;
                case ChartMode.MONTH:
                    CurrentStartDate = CurrentStartDate.AddMonths(-1);
                    break;
                case ChartMode.YEAR:
                    CurrentStartDate = CurrentStartDate.AddYears(-1);
                    break;
            }
        }

        public List<HistoryChartDataPoint> GetClearedChartData()
        {
            var chartData = new List<HistoryChartDataPoint>();
            switch (CurrentChartMode)
            {
                case ChartMode.WEEK:
                    for (int i = 0; i < 7; i++)
                    {
                        var day = DateUtils.GetShortDayOfWeekName(_stringProvider, i);
                        chartData.Add(new HistoryChartDataPoint {Day = day, Height = 0, MaxHeight = ChartYAxisMaxValue});
                    }
                    break;
                case ChartMode.MONTH:
                    // One point per day of the start date's month, labelled 1 to N; a leap-year
                    // February gives 29 points.
                    for (var i = 1; i <= DateTime.DaysInMonth(CurrentStartDate.Year, CurrentStartDate.Month); i++)
                    {
                        chartData.Add(new HistoryChartDataPoint { Day = i.ToString(), Height = 0, MaxHeight = ChartYAxisMaxValue});
                    }
                    break;
                case ChartMode.YEAR:
                    // i runs from 0 to 12 inclusive, giving 13 points labelled from the start
                    // month to the same month a year later.
                    for (var i = 0; i <= 12; i++)
                    {
                        var day = DateUtils.GetShortenedMonthName(_cultureService, CurrentStartDate.AddMonths(i));
                        chartData.Add(new HistoryChartDataPoint { Day = day, Height = 0, MaxHeight = ChartYAxisMaxValue});
                    }
                    break;
            }
            return chartData;
        }
    }

    /// <summary>
    /// Individual data point on the history cleaning chart.
    /// </summary>
    public class HistoryChartDataPoint : ReactiveObject
    {
        private string _day = string.Empty;
        /// <summary>
        /// Day, Height and MaxHeight write their fields directly rather than through
        /// RaiseAndSetIfChanged, so bound views are not told when they change.
        /// </summary>
        public string Day
        {
            get => _day; 
            set => _day = value;
        }

        public DateTime PointTime { get; set; }
        /// <summary>
        /// Nullable and defaulting to 0, so a point can carry no value at all.
        /// </summary>
        public int? PointValue { get; set; } = 0;

        private int _height = 0;
        public int Height
        {
            get => _height;
            set => _height = value;
        }

        private double _maxHeight = 0;
        public double MaxHeight
        {
            get => _maxHeight;
            set => _maxHeight = value;
        }

        public bool GeneratedForTransition;
    }
}
