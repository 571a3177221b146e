/*
 * Shows air care history as a scrollable spline chart with a fan-speed strip underneath, and keeps
 * the two scrolled in step. The view model calls UpdateHistoryChart through RebuildChart, which
 * BindData sets. UpdateHistoryChart first builds the date axis, which may set a starting scroll
 * ratio, then sizes the fan strip from that axis. Once the strip has drawn, FinishedDrawing feeds
 * one synthetic pan into HistoryChartPanUpdated, which applies that ratio once. Pan gestures then
 * move the strip and set the axis ZoomPosition from the same offset. The product controller
 * supplies the CompositeDisposable that owns every binding, and it supplies a new one on each
 * rebind.
 */
using Obroria.Controls;
using Obroria.Models;
using static Obroria.Models.HistoryСhart;
using Obroria.RobotCore.Models;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AirCareHistoryView : Obroria.Ui.ObroriaContentView<AirCareHistoryViewModel>, IProductControllerPage
	{
		/// <summary>
		/// Keeps the resolved view model so that a rebind or a carousel reselection can put it back
		/// on ViewModel.
		/// </summary>
		private AirCareHistoryViewModel air320HistoryViewModel = null;
		/// <summary>
		/// Fan strip measurements, read again on each pan; their difference is the most negative
		/// offset the strip may reach.
		/// </summary>
		private int _fanSpeedWidgetScreenWidth = 0;
		private float _fanSpeedWidgetWidth = 0f;
		/// <summary>
		/// Horizontal offset of the strip in pixels, kept between (screen width - widget width) and
		/// 0.
		/// </summary>
		private float _currentHorizontalPosition = 0f;
		/// <summary>
		/// Last TotalX seen, so each Running event adds only the change since the previous event.
		/// </summary>
		private float _panningHorizontalOffset = 0f;
		/// <summary>
		/// Set by CreatePrimaryAxis: 0 means start at the left edge, 1 means start at the far
		/// right, and a larger value means part of the way along; it is used and cleared by the
		/// first pan.
		/// </summary>
		private float _xAxisStartingPositionRatio = 0f;
		private SfChart _historyChart = null;

		public AirCareHistoryView()
		{
			InitializeComponent();

			var app = Application.Current as App;
			// The view model comes from the app's registry instead of being created here.
			this.ViewModel = app.GetRegisteredInstance<AirCareHistoryViewModel>();
			this.air320HistoryViewModel = ViewModel;
			var productController = app.GetRegisteredInstance<IProductController>();
			CompositeDisposable disposable = productController.Disposable;
			// Registering lets the controller call OnNewProductControlPageDisposable and the
			// carousel callbacks on this page.
			productController.RegisterPage(this);
			BindData(disposable);
		}

		#region Update state

		private void UpdateHistoryChart(AirCareHistoryViewModel.AircareHistoryChart aircareHistoryChartInfo)
		{

			// The chart is rebuilt from scratch on each call, so the old chart is removed first.
			ChartContainer.Children.Clear();
			// One-shot handler: FinishedDrawing unsubscribes itself, so this subscribes again on
			// every rebuild.
			this.FanSpeedIndicator.OnFinishedDrawing += FinishedDrawing;

			_panningHorizontalOffset = 0;

			// InputTransparent leaves touches to the surrounding view; panning is driven from
			// outside through ZoomPosition.
			_historyChart = new SfChart
			{
				AutomationId = "HistoryChart",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 250,
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(2, 0, 8, 0),
				InputTransparent = true
			};

			_historyChart.ChartBehaviors.Add(new ChartZoomPanBehavior { EnablePanning = true, EnableZooming = false });
			// This must run before UpdateFanSpeedIndicator, which reads this axis's
			// AutoScrollingDelta, and before FinishedDrawing, which uses the ratio it sets.
			_historyChart.PrimaryAxis = CreatePrimaryAxis(aircareHistoryChartInfo.HistoryChartMode, aircareHistoryChartInfo.StartDate, aircareHistoryChartInfo.EndDate);
			_historyChart.SecondaryAxis = CreateSecondaryAxis(aircareHistoryChartInfo.MaxHeight);
			
			// Resets the strip to the left edge before the new data is shown.
			this._currentHorizontalPosition = 0;
			UpdateFanSpeedIndicator(aircareHistoryChartInfo.ChartFanPowerLevels, aircareHistoryChartInfo.HistoryChartMode);

			var seriesPM25 = new SplineSeries { SplineType = SplineType.Monotonic };
			// Each data point binds PointTime to X and PointValue to Y; the colours come from the
			// chart info as a custom palette.
			seriesPM25.ItemsSource = aircareHistoryChartInfo.ChartDataPoints;
			seriesPM25.EnableAnimation = true;
			seriesPM25.XBindingPath = "PointTime";
			seriesPM25.YBindingPath = "PointValue";
			seriesPM25.ColorModel = new ChartColorModel { CustomBrushes = aircareHistoryChartInfo.ChartColors, Palette = ChartColorPalette.Custom };
			seriesPM25.EnableTooltip = true;
			seriesPM25.StrokeWidth = 2;

			_historyChart.Series.Add(seriesPM25);
			ChartContainer.Children.Add(_historyChart);
		}

		private void FinishedDrawing(object sender, EventArgs e)
		{
			this.FanSpeedIndicator.OnFinishedDrawing -= FinishedDrawing;

			// A ratio above zero means CreatePrimaryAxis asked for a starting position other than
			// the left edge.
			float oldXAxisStartingPositionRatio = _xAxisStartingPositionRatio;

			if (oldXAxisStartingPositionRatio > 0)
			{
				// we need to move the chart by an arbitrary amount - 1 pixel is fine;
				// doing this forces the chart to be displayed properly
				this.HistoryChartPanUpdated(null, new PanUpdatedEventArgs(GestureStatus.Running, 1, 0, 0));
			}
		}

		// We want to show only enough cells in the fan widget to cover the graph data, and the fan widget cells must be the same width as the graph points, so we need to
		// customize the number of cells to show and their widths based on each graph mode
		private void UpdateFanSpeedIndicator(List<AirFanPowerLevel> fanModes, Models.HistoryСhart.ChartMode chartMode)
		{
			int indicatorRightPadding = 12;
			int indicatorLeftPadding = 12;
			
			// Padding lines the strip up with the chart's plot area, which is offset differently
			// by each platform's axis.
			if (Device.RuntimePlatform == Device.iOS)   // iOS and Android have different axis padding widths so we need to account for that
			{
				indicatorRightPadding = 15;
				indicatorLeftPadding = 22;

				if (chartMode == ChartMode.YEAR) // also the fan widget must be a little narrower on year view to avoid overlapping the axis
					indicatorLeftPadding = 12;

				this.FanSpeedIndicator.Margin = new Thickness(indicatorLeftPadding, 0, indicatorRightPadding, 0);
			}
			else
			{
				indicatorRightPadding = 12;
				indicatorLeftPadding = 12;

				if (chartMode == ChartMode.YEAR)
					indicatorRightPadding = 15;             // also the fan widget must be a little narrower on year view to avoid overlapping the axis

				this.FanSpeedIndicator.Margin = new Thickness(indicatorLeftPadding, 0, indicatorRightPadding, 0);
			}

			// Without a scrolling delta there is no cell count, so the strip keeps its old data.
			if (this._historyChart.PrimaryAxis.AutoScrollingDelta == null) return;

			// One cell per visible grid point: DAY 12+1=13, WEEK 6+1=7, MONTH 10+1=11, YEAR 6+1=7.
			int gridSquares = (int)this._historyChart.PrimaryAxis.AutoScrollingDelta + 1;
			this.FanSpeedIndicator.UpdateData(gridSquares, fanModes);
		}

		private void HistoryChartPanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Started:
					// Records where the gesture begins so that the first Running step measures
					// from that point.
					_panningHorizontalOffset = (float)e.TotalX;
					break;
				case GestureStatus.Running:
					float pixelsScrolled = (float)e.TotalX - _panningHorizontalOffset;
					_panningHorizontalOffset = (float)e.TotalX;
					// Each pixel dragged moves the strip 1.5 pixels; the synthetic call from
					// FinishedDrawing adds 1*1.5.
					_currentHorizontalPosition = _currentHorizontalPosition + pixelsScrolled * 1.5f;
					break;
				default:
					break;
			}

			_fanSpeedWidgetScreenWidth = FanSpeedIndicator.ScreenWidth();
			_fanSpeedWidgetWidth = FanSpeedIndicator.WidgetWidth();

			if (_xAxisStartingPositionRatio > 0)
			{
				// Example: screen 360, widget 1000, ratio 2 gives (360-1000)/2 = -320, which is
				// halfway; ratio 1 gives -640, the far right.
				_currentHorizontalPosition = (_fanSpeedWidgetScreenWidth - _fanSpeedWidgetWidth) / _xAxisStartingPositionRatio;

				// avoid extra panning after the chart is done rendering by setting the ratio to zero - just need to do this once
				_xAxisStartingPositionRatio = 0;
			}
			else
			{
				// Clamps the position: it may not go left of the strip's right edge meeting the
				// screen edge, nor right of 0.
				if (_currentHorizontalPosition < _fanSpeedWidgetScreenWidth - _fanSpeedWidgetWidth)
					_currentHorizontalPosition = _fanSpeedWidgetScreenWidth - _fanSpeedWidgetWidth;
				else if (_currentHorizontalPosition > 0)
					_currentHorizontalPosition = 0;
			}

			FanSpeedIndicator.TranslateHorizontally(_currentHorizontalPosition);
			// Converts the pixel offset to a fraction of the widget width, e.g. -320/1000 gives a
			// ZoomPosition of 0.32, so chart and strip scroll together.
			float currentWidth = Math.Abs((float)(_currentHorizontalPosition / _fanSpeedWidgetWidth));
			_historyChart.PrimaryAxis.ZoomPosition = currentWidth;
		}

		#endregion Update state

		#region Helper methods

		private DateTimeAxis CreatePrimaryAxis(ChartMode chartMode, DateTime startDate, DateTime endDate)
		{
			// Minimum and maximum fix the full date range; AutoScrollingDelta sets how much of it
			// shows at once, starting from the start.
			var primaryAxis = new DateTimeAxis
			{
				AutomationId = "ChartXAxis",
				IntervalType = DateTimeIntervalType.Auto,
				AutoScrollingMode = ChartAutoScrollingMode.Start,
				ShowMajorGridLines = false,
				EnableAutoIntervalOnZooming = false,
				LabelsIntersectAction = AxisLabelsIntersectAction.None,
				RangePadding = DateTimeRangePadding.Round,
				PlotOffset = 10,
				MajorTickStyle = new ChartAxisTickStyle
				{
					StrokeColor = ObroriaColor.PaleSkyBlue
				},
				AxisLineStyle = new ChartLineStyle
				{
					StrokeColor = ObroriaColor.PaleSkyBlue
				},
				Minimum = startDate,
				Maximum = endDate,
			};

			var labelStyle = new ChartAxisLabelStyle
			{
				TextColor = Color.White,
				FontSize = 10F,
				WrappedLabelAlignment = ChartAxisLabelAlignment.Center,
				LabelAlignment = ChartAxisLabelAlignment.Center
			};

			switch (chartMode)
			{
				case ChartMode.DAY:
					primaryAxis.IntervalType = DateTimeIntervalType.Hours;
					primaryAxis.Interval = 2;
					primaryAxis.AutoScrollingDelta = 12;           // view 12 hours at a time
					// A 12-hour clock with an AM/PM marker, one label every 2 hours.
					labelStyle.LabelFormat = "hh tt";
					break;

				case ChartMode.YEAR:
					primaryAxis.IntervalType = DateTimeIntervalType.Months;
					primaryAxis.AutoScrollingDelta = 6;            // view 6 months at a time
					primaryAxis.Interval = 1;
					labelStyle.LabelFormat = "MMM";
					int month = DateTime.Now.Month;
					// Second half of the year starts scrolled to the end, so the current month is
					// in view.
					_xAxisStartingPositionRatio = month <= 6 ? 0 : 1;
					break;

				case ChartMode.WEEK:
					primaryAxis.IntervalType = DateTimeIntervalType.Days;
					// A delta of 6 days spans 7 day points.
					primaryAxis.AutoScrollingDelta = 6;            // view 7 days at a time
					primaryAxis.Interval = 1;
					labelStyle.LabelFormat = "ddd";
					break;

				default: //// Month
					primaryAxis.IntervalType = DateTimeIntervalType.Days;
					primaryAxis.AutoScrollingDelta = 10;        	 // view 10 days at a time
					primaryAxis.Interval = 1;
					labelStyle.LabelFormat = "dd";

					// Picks the starting scroll from today's date so that the current day is
					// visible.
					DateTime today = DateTime.Now;
					int day = today.Day;
					int daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);

					if (day <= 10)
					{
						_xAxisStartingPositionRatio = 0;                        // first day of month is fine
					}
					else if (daysInMonth - day < 10)
					{
						// Fewer than 10 days remain, so the last 10-day window already contains
						// today.
						_xAxisStartingPositionRatio = 1.0f;                     // show the end of the month
					}
					else
					{
						// Example: day 15 of 31 gives 31/15 ≈ 2.07, which is about halfway along.
						_xAxisStartingPositionRatio = (float)daysInMonth / day; // look back at least 10 days
					}

					break;
			}

			primaryAxis.LabelStyle = labelStyle;

			return primaryAxis;
		}

		private NumericalAxis CreateSecondaryAxis(double maxValue)
		{
			// Y axis for the plotted values: grid lines every 25, from 0 up to the maximum given
			// in the chart info.
			var secondaryAxis = new NumericalAxis
			{
				AutomationId = "AirqualityPmAxis",
				ShowMajorGridLines = true,
				Interval = 25,
				Minimum = 0,
				TickPosition = AxisElementPosition.Inside,
				Maximum = maxValue,
				MajorTickStyle = new ChartAxisTickStyle
				{
					StrokeColor = Color.Transparent
				},
				AxisLineStyle = new ChartLineStyle
				{
					StrokeColor = ObroriaColor.PaleSkyBlue
				},
			};

			secondaryAxis.LabelStyle = new ChartAxisLabelStyle
			{
				TextColor = Color.White,
				FontSize = 10F,
				LabelFormat = "000"
			};

			return secondaryAxis;
		}

		#endregion Helper methods

		#region UI Binding
		private void BindData(CompositeDisposable disposable)
		{
			// Logs a trace message when the controller disposes this set of bindings.
			Disposable.Create(() => StructuredLogging.StructuredLogger.Trace("Disposing of product control history view")).DisposeWith(disposable);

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

			this.OneWayBind(ViewModel, vm => vm.HasHistoryChartError, v => v.HistoryChartContainer.InputTransparent).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ScrollViewIsInputTransparent, v => v.HistoryScrollView.InputTransparent).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryNoDataView.IsVisible).DisposeWith(disposable);
			// The touch area and the Y-axis label hide when the no-data view shows, and the other
			// way round.
			this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.TouchTrackingContainer.IsVisible, (bool boolVal) => !boolVal).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.PrimaryYAxisLabel.IsVisible, (bool boolVal) => !boolVal).DisposeWith(disposable);

			this.BindCommand(ViewModel, vm => vm.BackDateCommand, v => v.BackDate).DisposeWith(disposable);
			this.BindCommand(ViewModel, vm => vm.NextDateCommand, v => v.NextDate).DisposeWith(disposable);
			this.BindCommand(ViewModel, vm => vm.ChangeToDayModeCommand, v => v.DayTapped).DisposeWith(disposable);
			this.BindCommand(ViewModel, vm => vm.ChangeToWeekModeCommand, v => v.WeekTapped).DisposeWith(disposable);
			this.BindCommand(ViewModel, vm => vm.ChangeToMonthModeCommand, v => v.MonthTapped).DisposeWith(disposable);
			this.BindCommand(ViewModel, vm => vm.ChangeToYearModeCommand, v => v.YearTapped).DisposeWith(disposable);

			// Assigned, not subscribed, so only this view's method is called on a rebuild, and a
			// rebind replaces it with the same method.
			ViewModel.RebuildChart = this.UpdateHistoryChart;
		}

		public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
		{
			// Puts the stored view model back before binding to the new disposable, because the
			// old bindings were disposed with the old one.
			this.ViewModel = air320HistoryViewModel;
			this.BindData(disposable);
		}

		public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
		{
			// Only a selected tab reassigns the view model; deselection leaves it as it is.
			if (air320HistoryViewModel != null && isTabSelected)
			{
				this.ViewModel = air320HistoryViewModel;
			}
		}

		public ProductControlPages GetProductControlPageType()
		{
			return ProductControlPages.history;
		}
		#endregion UI Binding
	}
}
