/*
 * Shows a product's usage history by getting a view model from the app's registry and binding its
 * properties and commands to named controls from the XAML. Each binding and subscription is added
 * to a CompositeDisposable that the caller supplies, so disposing it stops all updates and writes
 * a trace message. The XAML must be loaded and the view model assigned before any binding runs.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Crosswave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrosswaveHistoryView : ObroriaContentView<ProductControlV2.Products.Crosswave7.MultisurfaceHistoryViewModel>
    {
        public CrosswaveHistoryView(CompositeDisposable disposable)
        {
            // This must run first, because it creates the named controls such as WeekButton that
            // the bindings below reach.
            this.InitializeComponent();

            // The cast assumes the running application is App and throws an InvalidCastException
            // if it is not.
            var app = (App)Application.Current;
            // ViewModel is set before BindData because every bind call uses ViewModel as its
            // source.
            ViewModel = app.GetRegisteredInstance<ProductControlV2.Products.Crosswave7.MultisurfaceHistoryViewModel>();

            BindData(disposable);
        }

        private void BindData(CompositeDisposable disposable)
        {
            // The action runs when the caller disposes the composite, so the trace marks the point
            // where this view's bindings are released.
            Disposable.Create(() =>
            {
                StructuredLogging.StructuredLogger.Trace("Disposing of mapping history view");
            }).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.WeekButtonTextColor, v => v.WeekButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.MonthButtonTextColor, v => v.MonthButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.YearButtonTextColor, v => v.YearButton.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.CurrentDateRange, v => v.CurrentDateRangeLabel.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ChartXAxisInterval, v => v.ChartXAxis.Interval).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ChartYAxisIncrementInterval, v => v.ChartYAxis.Interval).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ChartYAxisMaxValue, v => v.ChartYAxis.Maximum).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.LifeTimeDuration, v => v.LifeTimeHistoryDuration.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.LifeTimeCleans, v => v.LifeTimeHistoryCleans.Text).DisposeWith(disposable);
            // Both column series use the same DataPoints collection as their ItemsSource.
            this.OneWayBind(ViewModel, vm => vm.DataPoints, v => v.ProductHistoryColumnSeries.ItemsSource).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DataPoints, v => v.ProductHistoryBackgroundColumnSeries.ItemsSource).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasHistoryChartError, v => v.HistoryChartFailedToLoadLabel.IsVisible).DisposeWith(disposable);
            // The same error flag shows the failure label and makes the chart container ignore
            // input.
            this.OneWayBind(ViewModel, vm => vm.HasHistoryChartError, v => v.HistoryChartContainer.InputTransparent).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HistoryChartOpacity, v => v.HistoryChartContainer.Opacity, opacity => opacity).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryNoDataView.IsVisible).DisposeWith(disposable);
            // These two bindings invert the flag, so a true value shows HistoryNoDataView and
            // hides both the chart and the primary y-axis label.
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryChart.IsVisible, boolVal => !boolVal).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.PrimaryYAxisLabel.IsVisible, boolVal => !boolVal).DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.BackDateCommand, v => v.BackDate).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.NextDateCommand, v => v.NextDate).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToWeekModeCommand, v => v.WeekTapped).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToMonthModeCommand, v => v.MonthTapped).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ChangeToYearModeCommand, v => v.YearTapped).DisposeWith(disposable);

            // Subscribing with no handlers ignores the emitted values and keeps the observable
            // running until the composite is disposed.
            ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
        }
    }
}
