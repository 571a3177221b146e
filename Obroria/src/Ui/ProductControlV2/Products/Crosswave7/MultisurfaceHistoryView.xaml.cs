/*
 * A Xamarin.Forms view shows a usage history chart with week, month and year modes, back and next
 * date navigation, and lifetime totals. The constructor gets its view model and the product
 * controller from the app's registered instances, registers itself as a page, and binds to the
 * controller's CompositeDisposable. Every binding and subscription goes into whichever disposable
 * BindData receives, so disposing that disposable tears them all down. When the controller hands
 * over a disposable through OnNewProductControlPageDisposable, the view restores its view model
 * and binds again.
 */
using System;
using System.Reactive.Disposables;
using Obroria.CoreDependencyInjection;
using Obroria.Internationalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Controls;
using ReactiveUI;
using StructuredLogging;
using System.Reactive.Linq;

namespace Obroria.Ui.ProductControlV2.Products.Crosswave7
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultisurfaceHistoryView : ObroriaContentView<MultisurfaceHistoryViewModel>, IProductControllerPage
	{
		#region Private Properties
		/// <summary>
		/// Keeps the view model resolved at construction so ViewModel can be set back to this same
		/// instance later.
		/// </summary>
		private readonly MultisurfaceHistoryViewModel _instance;
		#endregion

		#region Construction

		public MultisurfaceHistoryView()
		{
			InitializeComponent();
			var app = (App)Application.Current;
			ViewModel = app.GetRegisteredInstance<MultisurfaceHistoryViewModel>();
			_instance = ViewModel;

			// The bindings made in the constructor last as long as the controller's Disposable.
			var controller = app.GetRegisteredInstance<IProductController>();
			var disposable = controller.Disposable;
			controller.RegisterPage(this);
			BindData(disposable);
		}

        private void BindData(CompositeDisposable disposable)
        {
			// Logs a trace entry only when the disposable is disposed, which marks the point where
			// these bindings end.
			Disposable.Create(() => StructuredLogger.Trace("Disposing of mapping history view", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown)).DisposeWith(disposable);

			_ = this.OneWayBind(ViewModel, vm => vm.WeekButtonTextColor, v => v.WeekButton.TextColor).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.MonthButtonTextColor, v => v.MonthButton.TextColor).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.YearButtonTextColor, v => v.YearButton.TextColor).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.CurrentDateRange, v => v.CurrentDateRangeLabel.Text).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.ChartXAxisInterval, v => v.ChartXAxis.Interval).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.ChartYAxisIncrementInterval, v => v.ChartYAxis.Interval).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.ChartYAxisMaxValue, v => v.ChartYAxis.Maximum).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.LifeTimeDuration, v => v.LifeTimeHistoryDuration.Text).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.LifeTimeCleans, v => v.LifeTimeHistoryCleans.Text).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.DataPoints, v => v.ProductHistoryColumnSeries.ItemsSource).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.DataPoints, v => v.ProductHistoryBackgroundColumnSeries.ItemsSource).DisposeWith(disposable);
			// While the chart has an error, the container ignores touch input.
			_ = this.OneWayBind(ViewModel, vm => vm.HasHistoryChartError, v => v.HistoryChartContainer.InputTransparent).DisposeWith(disposable);
			// The value is cast to double because Opacity is a double.
			_ = this.OneWayBind(ViewModel, vm => vm.HistoryChartOpacity, v => v.HistoryChartContainer.Opacity, opacity => (double)opacity).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryNoDataView.IsVisible).DisposeWith(disposable);
			// The chart and its axis label are shown only when the no-data view is hidden, so
			// either the chart or the no-data view is visible.
			_ = this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.HistoryChart.IsVisible, boolVal => !boolVal).DisposeWith(disposable);
			_ = this.OneWayBind(ViewModel, vm => vm.ShowNoRunDataView, v => v.PrimaryYAxisLabel.IsVisible, boolVal => !boolVal).DisposeWith(disposable);

			_ = this.BindCommand(ViewModel, vm => vm.BackDateCommand, v => v.BackDate).DisposeWith(disposable);
			_ = this.BindCommand(ViewModel, vm => vm.NextDateCommand, v => v.NextDate).DisposeWith(disposable);
			_ = this.BindCommand(ViewModel, vm => vm.ChangeToWeekModeCommand, v => v.WeekTapped).DisposeWith(disposable);
			_ = this.BindCommand(ViewModel, vm => vm.ChangeToMonthModeCommand, v => v.MonthTapped).DisposeWith(disposable);
			_ = this.BindCommand(ViewModel, vm => vm.ChangeToYearModeCommand, v => v.YearTapped).DisposeWith(disposable);

			// Subscribing with no handlers only starts the observable's pipeline, and the
			// subscription is disposed with the bindings.
			ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
			// This is set only after every binding is in place.
			ViewModel.ViewAppearing = true;
        }
        #endregion

        #region IProductControllerPage Members

        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.multisurfaceHistory;
        }

		public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
		{
			// A deselected tab keeps its current view model.
			if (_instance is not null && isTabSelected)
			{
				ViewModel = _instance;
			}
		}

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            // The view model is restored before binding so the new bindings target the original
            // instance.
            ViewModel = _instance;
			BindData(disposable);
        }

		#endregion
	}
}
