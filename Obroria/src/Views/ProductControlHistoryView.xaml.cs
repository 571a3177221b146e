/*
 * Connects a product-history screen to its view model. Bindings carry the period button colours,
 * the date range, the summary columns, the chart axis settings, the lifetime totals, the list and
 * chart data, and the error and empty states into named controls. Taps on the period and date-step
 * controls run view-model commands. Every binding and subscription is added to the caller's
 * CompositeDisposable, so disposing it removes this view's wiring. On iOS a scroll handler puts
 * the scroller back at its last position when it jumps to the top after a height change.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using Obroria.Ui;
using Obroria.Ui.Landing;
using Obroria.ViewModels;
using Xamarin.Forms;

namespace Obroria.Views
{
	public partial class ProductControlHistoryView : ObroriaContentView<ProductControlHistoryViewModel>
	{
		public ProductControlHistoryView(ProductControlHistoryViewModel viewModel, CompositeDisposable disposable)
		{
			InitializeComponent();

			// ViewModel is set before any binding, so each binding starts from this instance's
			// current values.
			ViewModel = viewModel;
			
            // Runs ReclaimMemory once, when the shared disposable is disposed.
            Disposable.Create(() => ReclaimMemory())
                      .DisposeWith(disposable);
			
            this.Bind(ViewModel,
				      vm => vm.WeekButtonTextColor,
				      v => v.WeekButton.TextColor)
                .DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.MonthButtonTextColor,
			          v => v.MonthButton.TextColor)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.YearButtonTextColor,
			          v => v.YearButton.TextColor)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.CurrentDateRange,
			          v => v.CurrentDateRangeLabel.Text)
				.DisposeWith(disposable);

			// WhenAnyValue emits the current ProductSummary at once and then each new one, so
			// ReclaimMemory runs on subscription and on every summary change.
			this.WhenAnyValue(x => x.ViewModel.ProductSummary)
				.Do(_ => ReclaimMemory())
				.Subscribe()
				.DisposeWith(disposable);

			// The period's summary card: each column's icon, value and descriptor follow ProductSummary.
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneIcon, v => v.ColumnOneIcon.Source).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoIcon, v => v.ColumnTwoIcon.Source).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnThreeIcon, v => v.ColumnThreeIcon.Source).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneValue, v => v.ColumnOneValue.Text).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoValue, v => v.ColumnTwoValue.Text).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnThreeValue, v => v.ColumnThreeValue.Text).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneDescriptor, v => v.ColumnOneDescription.Text).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoDescriptor, v => v.ColumnTwoDescription.Text).DisposeWith(disposable);
			this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnThreeDescriptor, v => v.ColumnThreeDescription.Text).DisposeWith(disposable);

            // These are two-way bindings, so a change to the chart's axis interval or maximum is
            // also written back to HistoryDataChart.
            this.Bind(ViewModel,
                      vm => vm.HistoryDataChart.ChartXAxisInterval,
                      v => v.ChartXAxis.Interval)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.HistoryDataChart.ChartYAxisIncrementInterval,
			          v => v.ChartYAxis.Interval)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.HistoryDataChart.ChartYAxisMaxValue,
			          v => v.ChartYAxis.Maximum)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.LifeTimeDuration,
			          v => v.LifeTimeHistoryDuration.Text)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.LifeTimeDistance,
			          v => v.LifeTimeHistoryDistance.Text)
				.DisposeWith(disposable);

			this.Bind(ViewModel,
			          vm => vm.LifeTimeCleans,
			          v => v.LifeTimeHistoryCleans.Text)
				.DisposeWith(disposable);

			// Two-way binding of ViewAppearing between the view and the view model.
			this.Bind(ViewModel,
				      vm => vm.ViewAppearing,
				      v => v.ViewAppearing)
				.DisposeWith(disposable);
				
			this.OneWayBind(viewModel,
			                vm => vm.CommandItemsListView,
			                v => v.MonthsGridListView.ItemsSource)
				.DisposeWith(disposable);

			// Both column series read the same DataPoints collection.
			this.OneWayBind(ViewModel,
			                vm => vm.DataPoints,
			                v => v.ProductHistoryColumnSeries.ItemsSource)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel,
			                vm => vm.DataPoints,
				            v => v.ProductHistoryBackgroundColumnSeries.ItemsSource)
				.DisposeWith(disposable);
			
			this.OneWayBind(ViewModel,
				            vm => vm.HasHistoryChartError,
				            v => v.HistoryChartFailedToLoadLabel.IsVisible)
				     .DisposeWith(disposable);

			// While the chart has an error, its container ignores touch input.
			this.OneWayBind(ViewModel,
				            vm => vm.HasHistoryChartError,
				            v => v.HistoryChartContainer.InputTransparent)
				     .DisposeWith(disposable);

			// The conversion passes the opacity through unchanged.
			this.OneWayBind(ViewModel,
				            vm => vm.HistoryChartOpacity,
				            v => v.HistoryChartContainer.Opacity,
				            x => x)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel,
				            vm => vm.ShowEmptyHistory,
				            v => v.HistoryNoDataView.IsVisible)
				      .DisposeWith(disposable);
				
			// The chart and its y-axis label are the inverse of the no-data view: exactly one of
			// the two is visible.
			this.OneWayBind(ViewModel,
				            vm => vm.ShowEmptyHistory,
				            v => v.HistoryChart.IsVisible,	    
				            x=>!x)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel,
				            vm => vm.ShowEmptyHistory,
				            v => v.PrimaryYAxisLabel.IsVisible,
				            x => !x)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
				             vm => vm.ChangeToWeekModeCommand,
				             v => v.WeekTapped)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
			                 vm => vm.ChangeToMonthModeCommand,
			                 v => v.MonthTapped)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
				             vm => vm.ChangeToYearModeCommand,
				             v => v.YearTapped)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
			                 vm => vm.BackDateCommand,
			                 v => v.backDate)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
				             vm => vm.NextDateCommand,
				             v => v.nextDate)
				.DisposeWith(disposable);

			// Subscribed with no handler, so the observable's upstream work runs until the
			// disposable is disposed.
			ViewModel.ProductHistoryResultObservable.Subscribe().DisposeWith(disposable);
				
			ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);

				//iOS Scroller fix
			if(Device.RuntimePlatform == Device.iOS)
			{
				historyScroller.Scrolled += Scroller_Scrolled;
			}
		}

		/// <summary>
		/// Handles a scroller that jumps to the top after its height changes, and records the last
		/// position that was not zero.
		/// </summary>
		void Scroller_Scrolled(object sender, ScrolledEventArgs e)
		{
			// Fix unexpected resets to top of scroll (0) from autoscrolling
			if(!_lastScrollViewHeight.Equals(historyScroller.Height)
			   && Math.Abs(historyScroller.ScrollY) < 0.01)
			{
				// Example: height goes from 600 to 800 while ScrollY reads 0.004 and the saved
				// position is 320. The handler posts a scroll back to 320 without animation, then
				// records 800. Later scroll events at that height skip the correction.
				Device.BeginInvokeOnMainThread(async () => {
					await historyScroller.ScrollToAsync(0, _lastScrollPosY, false);
					_lastScrollViewHeight = historyScroller.Height;
				});
			}

			// Only a position other than exactly zero is saved, so a jump to the top does not
			// overwrite the position that the correction restores.
			if (!historyScroller.ScrollY.Equals(0))
			{
				_lastScrollPosY = historyScroller.ScrollY;
			}
		}
	}
}
