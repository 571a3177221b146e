/*
 * Shows a product's mapping history by wiring view model state to a chart, date-range navigation,
 * lifetime totals, a three-column summary and a no-data view. Each binding and subscription is
 * added to the CompositeDisposable passed in, so disposing it tears all of them down at once.
 * OnNewProductControlPageDisposable must run before bindings exist: it sets ViewModel from
 * _instance and then calls BindData. Selecting the tab again only reassigns ViewModel from
 * _instance and does not rebind.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Models;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
	public partial class MappingHistoryView : ObroriaContentView<MappingHistoryViewModel>, IProductControllerPage
    {
        /// <summary>
        /// ViewModel must already be non-null, because the final subscription reads
        /// ViewModel.CurrentDeviceObservable directly rather than through a binding expression.
        /// </summary>
        private void BindData(CompositeDisposable disposable)
        {
	        Disposable.Create(() => { }).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.WeekButtonTextColor, v => v.WeekButton.TextColor)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.MonthButtonTextColor, v => v.MonthButton.TextColor)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.YearButtonTextColor, v => v.YearButton.TextColor)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.CurrentDateRange, v => v.CurrentDateRangeLabel.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ChartXAxisInterval, v => v.ChartXAxis.Interval)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ChartYAxisIncrementInterval, v => v.ChartYAxis.Interval)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ChartYAxisMaxValue, v => v.ChartYAxis.Maximum)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.LifeTimeDuration, v => v.LifeTimeHistoryDuration.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.LifeTimeDistance, v => v.LifeTimeHistoryDistance.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.LifeTimeCleans, v => v.LifeTimeHistoryCleans.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HistoryItemsListView, v => v.MonthsGridListView.ItemsSource)
                .DisposeWith(disposable);
            // Both column series take the same DataPoints collection, so the background columns
            // always line up one-for-one with the data columns.
            this.OneWayBind(ViewModel, vm => vm.DataPoints, v => v.ProductHistoryColumnSeries.ItemsSource)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DataPoints, v => v.ProductHistoryBackgroundColumnSeries.ItemsSource)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasHistoryChartError, v => v.HistoryChartFailedToLoadLabel.IsVisible)
                .DisposeWith(disposable);
            // While the chart has an error, the container becomes input-transparent, so touches
            // pass through to whatever lies beneath it instead of reaching the chart.
            this.OneWayBind(ViewModel, vm => vm.HasHistoryChartError, v => v.HistoryChartContainer.InputTransparent)
                .DisposeWith(disposable);
            // The converter casts the view model value to double, because Opacity is a double
            // property.
            this.OneWayBind(ViewModel, vm => vm.HistoryChartOpacity, v => v.HistoryChartContainer.Opacity,
                    opacity => (double) opacity)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneIcon, v => v.ColumnOneIcon.Source)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoIcon, v => v.ColumnTwoIcon.Source)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnThreeIcon, v => v.ColumnThreeIcon.Source)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneValue, v => v.ColumnOneValue.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoValue, v => v.ColumnTwoValue.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnThreeValue, v => v.ColumnThreeValue.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnOneDescriptor, v => v.ColumnOneDescription.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnTwoDescriptor, v => v.ColumnTwoDescription.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ProductSummary.ColumnThreeDescriptor,
                    v => v.ColumnThreeDescription.Text)
                .DisposeWith(disposable);
            // ShowNoRunDataView drives three bindings. When it is true, the no-data view is shown
            // and the chart and its Y-axis label are hidden. When it is false, the reverse
            // happens.
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryNoDataView.IsVisible)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryChart.IsVisible,
                    v => !v) // invert the bool value for binding
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.PrimaryYAxisLabel.IsVisible,
                    v => !v) // invert the bool value for binding
                .DisposeWith(disposable);
            // The commands are bound to the view's BackDate and NextDate members. The date-range
            // label above them updates through the CurrentDateRange binding, not through these
            // commands.
            this.BindCommand(ViewModel, vm => vm.BackDateCommand, v => v.BackDate)
                .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.NextDateCommand, v => v.NextDate)
                .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToWeekModeCommand, v => v.WeekTapped)
                .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToMonthModeCommand, v => v.MonthTapped)
                .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToYearModeCommand, v => v.YearTapped)
                .DisposeWith(disposable);
            
            // Subscribing with no handlers keeps the observable running for as long as the
            // disposable is alive, so only its side effects matter. In Rx, an OnError with no
            // error handler is rethrown.
            ViewModel.CurrentDeviceObservable.Subscribe()
                .DisposeWith(disposable);
        }

        /// <summary>
        /// Reports this page's kind to callers that work through IProductControllerPage.
        /// </summary>
        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.mappingHistory;
        }

        /// <summary>
        /// The ViewModel is reassigned only when the tab becomes selected and _instance is
        /// non-null. Deselecting the tab leaves the current ViewModel in place.
        /// </summary>
        public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
        {
            if (_instance != null && isTabSelected) ViewModel = _instance;
        }

        /// <summary>
        /// The order matters: ViewModel is assigned before BindData runs, because BindData
        /// dereferences it. Each call adds a fresh set of bindings to the given disposable.
        /// </summary>
        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            ViewModel = _instance;
            BindData(disposable);
        }
    }
}
