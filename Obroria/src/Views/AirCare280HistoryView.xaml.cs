/*
 * Builds and drives a VOC history chart whose line series scrolls in step with a separate
 * fan-speed bar widget. The constructor resolves the registered view model and product controller,
 * registers the page and binds view-model colours, labels, visibility and commands into the
 * controller's CompositeDisposable. Whenever the view model invokes the RebuildChart delegate,
 * UpdateHistoryChart replaces the chart, builds both axes, sizes the fan-speed widget and adds a
 * spline series. Pan updates move _currentHorizontalPosition, which translates the widget and sets
 * the X axis ZoomPosition so both stay aligned. After the widget finishes drawing,
 * _xAxisStartingPositionRatio can jump the view to a starting offset once.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using ReactiveUI;
using Obroria.Ui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics.CodeAnalysis;
using Obroria.ViewModels;
using Obroria.Controls;
using static Obroria.Models.HistoryСhart;
using Obroria.Ui.ProductControlV2;
using Obroria.RobotCore.Models;
using Syncfusion.SfChart.XForms;
using StructuredLogging;

namespace Obroria.Views
{
    /// <summary>
    /// <seealso cref="ObroriaContentView"/> class that displays the history chart view for the 280 air product.
    /// Responsible to display the line chart of the VOC level together with the fan speed bars.
    /// Basically handles the UI interactions like panning.
    /// </summary>
    public partial class AirCare280HistoryView : ObroriaContentView<AirCare280HistoryViewModel>, IProductControllerPage
    {
        /// <summary>
        /// Recreated on every rebuild; the pan handler reads its primary axis to set ZoomPosition.
        /// </summary>
        private SfChart _historyChart;
        private int _fanSpeedWidgetScreenWidth;
        /// <summary>
        /// Horizontal translation of the fan-speed widget in pixels, clamped between ScreenWidth
        /// minus WidgetWidth and 0 by the pan handler.
        /// </summary>
        private float _currentHorizontalPosition;
        private float _fanSpeedWidgetWidth;
        /// <summary>
        /// Last TotalX seen from the pan gesture, so each Running event contributes only the
        /// movement since the previous event.
        /// </summary>
        private float _panningHorizontalOffset;
        /// <summary>
        /// Set by CreatePrimaryAxis in the year and default cases; when positive, the next pan
        /// update turns it into a starting position once and then resets it to 0.
        /// </summary>
        private float _xAxisStartingPositionRatio;
        /// <summary>
        /// Kept separately so ViewModel can be restored when a new disposable arrives or the tab is
        /// reselected.
        /// </summary>
        private AirCare280HistoryViewModel airCare280HistoryViewModel;

        /*
         * Constructor that initializes the <see cref="AirCare280HistoryView"/> component.
         */
        public AirCare280HistoryView()
        {
            InitializeComponent();
            var currentApp = (App)Application.Current;
            // Both the view model and the controller come from the app's registered instances, so
            // the same instances are shared with other pages that resolve them.
            ViewModel = currentApp.GetRegisteredInstance<AirCare280HistoryViewModel>();
            airCare280HistoryViewModel = ViewModel;

            var controller = currentApp.GetRegisteredInstance<IProductController>();
            // The controller owns this CompositeDisposable; every binding below is added to it, so
            // disposing it tears all of them down.
            var disposable = controller.Disposable;
            controller.RegisterPage(this);
            BindData(disposable);
        }

        /// <summary>
        /// Can run more than once: the constructor calls it, and OnNewProductControlPageDisposable
        /// calls it again with a fresh disposable after the previous one was disposed.
        /// </summary>
        private void BindData(CompositeDisposable disposable)
        {            
            // Adds a no-op disposable whose only effect is a trace log entry when the group is
            // disposed.
            Disposable.Create(() => StructuredLogger.Trace("Disposing of product control history view")).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DayButtonTextColor, v => v.DayButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.WeekButtonTextColor, v => v.WeekButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.MonthButtonTextColor, v => v.MonthButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.YearButtonTextColor, v => v.YearButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.CurrentDateRange, v => v.CurrentDateRangeLabel.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneIcon, v => v.ColumnOneIcon.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoIcon, v => v.ColumnTwoIcon.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneValue, v => v.ColumnOneValue.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoValue, v => v.ColumnTwoValue.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneDescriptor, v => v.ColumnOneDescription.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoDescriptor, v => v.ColumnTwoDescription.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryNoDataView.IsVisible).DisposeWith(disposable);
            // ShowNoRunDataView is inverted here and on the next line, so the chart and its Y
            // label are hidden exactly when the no-data view is shown.
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.ChartFlexContainer.IsVisible, boolVal => !boolVal).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.PrimaryYAxisLabel.IsVisible, boolVal => !boolVal).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.BackDateCommand, v => v.BackDate).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.NextDateCommand, v => v.NextDate).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToDayModeCommand, v => v.DayTapped).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToWeekModeCommand, v => v.WeekTapped).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToMonthModeCommand, v => v.MonthTapped).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToYearModeCommand, v => v.YearTapped).DisposeWith(disposable);
            // Plain assignment, so each BindData call replaces the previous handler instead of
            // adding a second one.
            ViewModel.RebuildChart = model => UpdateHistoryChart(model);
        }

        private void UpdateHistoryChart(AirCare280HistoryViewModel.Aircare280HistoryChart aircareHistoryChartInfo)
        {
            // Removes the previous chart so a rebuild never stacks charts in the container.
            ChartContainer.Children.Clear();
            // FinishedDrawing unsubscribes itself, so this subscription fires once per rebuild.
            FanSpeedIndicator.OnFinishedDrawing += FinishedDrawing;
            _panningHorizontalOffset = 0;
            // InputTransparent keeps the chart from handling touches itself; its visible window
            // moves only through ZoomPosition set by HistoryChartPanUpdated.
            _historyChart = new SfChart
            {
                AutomationId = "HistoryChart",
                HorizontalOptions = new LayoutOptions { Expands = true, Alignment = LayoutAlignment.Fill },
                HeightRequest = 250,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(2, 0, 8, 0),
                InputTransparent = true,
                ChartPadding = new Thickness(0, 0, 30, 0),
            };
            _historyChart.ChartBehaviors.Add(new ChartZoomPanBehavior { EnablePanning = true , EnableZooming = false});            
            // Must run before UpdateFanSpeedIndicator, which reads the AutoScrollingDelta set
            // here; it also sets _xAxisStartingPositionRatio for the year and default modes.
            _historyChart.PrimaryAxis = CreatePrimaryAxis(aircareHistoryChartInfo.HistoryChartMode, aircareHistoryChartInfo.StartDate, aircareHistoryChartInfo.EndDate);
            _historyChart.SecondaryAxis = CreateSecondaryAxis(aircareHistoryChartInfo.MaxHeight);
            // Resets the scroll so a new chart and widget both start at the left edge before any
            // starting offset is applied.
            _currentHorizontalPosition = 0;
            UpdateFanSpeedIndicator(aircareHistoryChartInfo.ChartFanPowerLevels, aircareHistoryChartInfo.HistoryChartMode);
            // XBindingPath and YBindingPath name the PointTime and PointValue properties read from
            // each item in ChartDataPoints.
            var series = new SplineSeries
            {
                ItemsSource = aircareHistoryChartInfo.ChartDataPoints,
                EnableAnimation = true,
                SplineType = SplineType.Monotonic,
                XBindingPath = "PointTime",
                YBindingPath = "PointValue",
                Color = ObroriaColor.PaleSkyBlue,
                EnableTooltip = true,                
                StrokeWidth = 2,
            };
            _historyChart.Series.Add(series);
            ChartContainer.Children.Add(_historyChart);
        }

        private void FinishedDrawing(object sender, EventArgs e)
        {
            FanSpeedIndicator.OnFinishedDrawing -= FinishedDrawing;
            // Sends a synthetic Running event with TotalX 0; since the offset was reset to 0 the
            // computed delta is 0, so only the starting-ratio branch changes the position.
            if (_xAxisStartingPositionRatio > 0)
            {
                HistoryChartPanUpdated(null, new PanUpdatedEventArgs(GestureStatus.Running, 1, 0, 0));
            }
        }

        private void UpdateFanSpeedIndicator(List<AirFanPowerLevel> fanModes, ChartMode chartMode)
        {
            int barHorizontalSpacing;
            int barWidgetHorizontalMargin;

            // Margins per platform: iOS uses left 22 and right 15, or left 12 in year mode; other
            // platforms use left 12 and right 12, or right 15 in year mode.
            if (Device.RuntimePlatform == Device.iOS)
            {
                barHorizontalSpacing = 15;
                barWidgetHorizontalMargin = 22;
                if (chartMode == ChartMode.YEAR)                
                    barWidgetHorizontalMargin = 12;
                FanSpeedIndicator.Margin = new Thickness(barWidgetHorizontalMargin, 0, barHorizontalSpacing, 0);
            }
            else
            {
                barHorizontalSpacing = 12;
                barWidgetHorizontalMargin = 12;
                if (chartMode == ChartMode.YEAR)
                    barHorizontalSpacing = 15;
                FanSpeedIndicator.Margin = new Thickness(barWidgetHorizontalMargin, 0, barHorizontalSpacing, 0);                
            }

            // Without an AutoScrollingDelta the widget keeps its previous data; only its margin
            // changes.
            if (_historyChart.PrimaryAxis.AutoScrollingDelta == null) return;
            // The widget gets one more bar than the delta, for example 12 + 1 = 13 in day mode and
            // 6 + 1 = 7 in week or year mode.
            var displayPoints = (int)(double)_historyChart.PrimaryAxis.AutoScrollingDelta + 1;
            FanSpeedIndicator.UpdateData(displayPoints, fanModes);
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private void HistoryChartPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Started only records the baseline; Running scales the movement since the last event
            // by 1.5, for example TotalX going from 20 to 30 moves the position by 15. Other
            // statuses fall through to clamping unchanged.
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    _panningHorizontalOffset = (float)e.TotalX;
                    break;
                case GestureStatus.Running:
                    float offSetValue = (float)(e.TotalX - _panningHorizontalOffset);
                    _panningHorizontalOffset = (float)e.TotalX;
                    _currentHorizontalPosition = _currentHorizontalPosition + offSetValue * 1.5f;
                    break;
            }

            // Widths are read on every call, so layout changes between gestures are picked up.
            _fanSpeedWidgetScreenWidth = FanSpeedIndicator.ScreenWidth();
            _fanSpeedWidgetWidth = FanSpeedIndicator.WidgetWidth();

            // The starting-ratio branch bypasses clamping: with screen width 360 and widget width
            // 720, ratio 1 gives -360 (scrolled fully to the end) and ratio 2 gives -180.
            if (_xAxisStartingPositionRatio > 0)
            {
                _currentHorizontalPosition = ((_fanSpeedWidgetScreenWidth - _fanSpeedWidgetWidth) / _xAxisStartingPositionRatio);
                _xAxisStartingPositionRatio = 0;
            }
            else if (_currentHorizontalPosition < (_fanSpeedWidgetScreenWidth - _fanSpeedWidgetWidth))
            {
                _currentHorizontalPosition = _fanSpeedWidgetScreenWidth - _fanSpeedWidgetWidth;
            }
            else if (_currentHorizontalPosition > 0)
            {
                _currentHorizontalPosition = 0;
            }

            FanSpeedIndicator.TranslateHorizontally(_currentHorizontalPosition);
            // Maps pixel offset to a fraction of the widget width, for example -360 / 720 gives
            // 0.5, so the chart window tracks the bars.
            float zoomPosition = Math.Abs(_currentHorizontalPosition / _fanSpeedWidgetWidth);
            _historyChart.PrimaryAxis.ZoomPosition = zoomPosition;
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private DateTimeAxis CreatePrimaryAxis(ChartMode chartMode, DateTime startDate, DateTime endDate)
        {
            // Minimum and Maximum pin the axis to the requested range; AutoScrollingMode Start
            // shows the first AutoScrollingDelta intervals until panning moves ZoomPosition.
            var primaryXAxis = new DateTimeAxis
            {
                AutomationId = "ChartXAxis",
                AutoScrollingMode = ChartAutoScrollingMode.Start,
                IntervalType = DateTimeIntervalType.Auto,
                ShowMajorGridLines = false,
                EnableAutoIntervalOnZooming = false,
                LabelsIntersectAction = AxisLabelsIntersectAction.None,
                RangePadding = DateTimeRangePadding.None,
                PlotOffset = 10,
                MajorTickStyle = new ChartAxisTickStyle { StrokeColor = ObroriaColor.PaleSkyBlue },
                AxisLineStyle = new ChartLineStyle { StrokeColor = ObroriaColor.PaleSkyBlue },
                Minimum = startDate,
                Maximum = endDate
            };
            var chartAxisLabelStyle = new ChartAxisLabelStyle
            {
                TextColor = Color.White,
                FontSize = 10,
                WrappedLabelAlignment = ChartAxisLabelAlignment.Center,
                LabelAlignment = ChartAxisLabelAlignment.Center
            };
            // Each case sets interval type, interval, visible delta and label format; WEEK and DAY
            // leave _xAxisStartingPositionRatio unchanged.
            switch (chartMode)
            {
                case ChartMode.DAY:
                    primaryXAxis.IntervalType = DateTimeIntervalType.Hours;
                    primaryXAxis.Interval = 2;
                    primaryXAxis.AutoScrollingDelta = 12;
                    chartAxisLabelStyle.LabelFormat = "hh tt";
                    break;
                case ChartMode.YEAR:
                    primaryXAxis.IntervalType = DateTimeIntervalType.Months;
                    primaryXAxis.AutoScrollingDelta = 6;
                    primaryXAxis.Interval = 1;
                    chartAxisLabelStyle.LabelFormat = "MMM";
                    var currentDateTime = DateTime.Now;
                    var presentMonth = currentDateTime.Month;
                    // Based on today's date rather than startDate: months 1 to 6 keep the start
                    // view, later months use ratio 1 to scroll to the end.
                    _xAxisStartingPositionRatio = presentMonth <= 6 ? 0 : 1;
                    break;
                case ChartMode.WEEK:
                    primaryXAxis.IntervalType = DateTimeIntervalType.Days;
                    primaryXAxis.AutoScrollingDelta = 6;
                    primaryXAxis.Interval = 1;
                    chartAxisLabelStyle.LabelFormat = "ddd";
                    break;
                default:
                    primaryXAxis.IntervalType = DateTimeIntervalType.Days;
                    primaryXAxis.AutoScrollingDelta = 10;
                    primaryXAxis.Interval = 1;
                    chartAxisLabelStyle.LabelFormat = "dd";
                    var today = DateTime.Now;
                    var currentDay = today.Day;
                    var numberOfDaysInCurrentMonth = DateTime.DaysInMonth(today.Year, today.Month);
                    // In a 30-day month, day 5 gives 0 (start), day 25 gives 1 because 30 - 25 = 5
                    // is under 10, and day 15 gives 30 / 15 = 2, half the full scroll.
                    if (currentDay <= 10)
                        _xAxisStartingPositionRatio = 0;
                    else if ((numberOfDaysInCurrentMonth - currentDay) < 10)
                        _xAxisStartingPositionRatio = 1;
                    else
                        _xAxisStartingPositionRatio = numberOfDaysInCurrentMonth / (float)currentDay;
                    break;
            }

            primaryXAxis.LabelStyle = chartAxisLabelStyle;
            return primaryXAxis;
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private NumericalAxis CreateSecondaryAxis(double maxValue)
        {
            // The range is fixed at -1 to 2 with interval 1, and the 0.01 font size keeps the
            // numeric labels practically invisible while grid lines still show.
            var secondaryAxis = new NumericalAxis
            {
                AutomationId = "AirqualityVOCAxis",
                ShowMajorGridLines = true,
                Interval = 1,
                Minimum = -1,
                TickPosition = AxisElementPosition.Outside,
                Maximum = 2,
                MajorTickStyle = new ChartAxisTickStyle { StrokeColor = Color.Transparent },
                AxisLineStyle = new ChartLineStyle { StrokeColor = ObroriaColor.PaleSkyBlue },
                LabelStyle = new ChartAxisLabelStyle
                {
                    TextColor = Color.White,
                    FontSize = 0.01,
                    LabelFormat = "0"
                }
            };
            return secondaryAxis;
        }

        /// <summary>
        /// Invokes when the robot disposable has been re-populated with an existing ViewModel
        /// </summary>
        /// <param name="disposable">The robot disposable</param>
        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            // Reset the ViewModel since a new disposable was provided
            ViewModel = airCare280HistoryViewModel;
            // Re-creates every binding and the RebuildChart delegate inside the new disposable,
            // since the old bindings were disposed with the previous one.
            BindData(disposable);
        }

        /// <summary>
        /// Invokes when the tab for this view is selected/deselected in the ProductControlPage
        /// </summary>
        /// <param name="isTabSelected">If the tab is selected</param>
        public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
        {
            // Ensure we re-register the ViewModel when the tab is selected in case it was changed
            if (airCare280HistoryViewModel != null && isTabSelected)
            {
                ViewModel = airCare280HistoryViewModel;
            }
        }

        /// <summary>
        /// Gets the page type associated with this view
        /// </summary>
        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.airHistory280;
        }
    }
}
