/*
 * Connects the Crosswave product control view to its view model. The constructor sets the view
 * model, then binds the count labels, visibility flags, consumables grid, battery icon and tap
 * gestures. It also subscribes to several view-model observables so they run while the view is
 * alive. Most of these subscriptions are added to the caller's CompositeDisposable, so disposing
 * it tears them down and logs a trace.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using StructuredLogging;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
	public partial class ProductControlCrosswaveView : ObroriaContentView<ProductControlCrosswaveViewModel>
	{
		public ProductControlCrosswaveView(ProductControlCrosswaveViewModel viewModel, CompositeDisposable disposable)
		{
			InitializeComponent();

			ViewModel = viewModel;

			// The logging action runs only when the shared disposable is disposed, not at
			// construction.
			Disposable.Create(() => StructuredLogger.Trace("Disposing of product control crosswave view",
				StructuredLog.SLogProductFamily.Unknown,
				StructuredLog.SLogSubComponent.Unknown,
				StructuredLog.SLogCode.Unknown)).DisposeWith(disposable);

			this.Bind(ViewModel, vm => vm.LifetimeCleanCount, v => v.CleanNumberLabel.Text).DisposeWith(disposable);
			this.Bind(ViewModel, vm => vm.LifetimeCycleCount, v => v.CycleNumberLabel.Text).DisposeWith(disposable);
			this.Bind(ViewModel, vm => vm.LastCleanCycle, v => v.LastCleanCycleText.Text).DisposeWith(disposable);
			this.OneWayBind(ViewModel,
				vm => vm.CWHistoryFeatureEnabled,
				v => v.LastCleanCycleText.IsVisible).DisposeWith(disposable);

			// An empty Subscribe only starts the observable, so any work it does happens inside
			// its own pipeline.
			ViewModel.ConsumablesUsageListObservable
				.Subscribe()
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel,
				vm => vm.ConsumablesUsageList,
				v => v.ConsumablesUsageListGrid.ItemsSource).DisposeWith(disposable);
			// The inverted flag shows the button only when the history feature is off, while the
			// data frame below shows only when it is on.
			this.OneWayBind(ViewModel, vm => vm.CWHistoryFeatureEnabled,
				v => v.CleanCycleButton.IsVisible, featureEnabled => featureEnabled == false);
			this.OneWayBind(ViewModel, vm => vm.CWHistoryFeatureEnabled,
				v => v.CleanDataFrame.IsVisible);
			// Both gestures invoke the same command.
			this.BindCommand(ViewModel,
				vm => vm.ShowCleanCycleCommand,
				v => v.CleanCycleGesture).DisposeWith(disposable);
			this.BindCommand(ViewModel,
				vm => vm.ShowCleanCycleCommand,
				v => v.CleanCycleFrameTapGesture).DisposeWith(disposable);
			this.Bind(ViewModel,
				vm => vm.CrosswaveBatteryIcon, v => v.CrosswaveBatteryIcon.Source)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
				vm => vm.ShowFloorTypesCommand,
				v => v.FloorTypesGesture).DisposeWith(disposable);
			ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);

			// Bind loading spinner and update state
			ViewModel.LoadingSpinnerVisibleObservable.Subscribe().DisposeWith(disposable);
			// Each emitted result is handed to ProcessProductHistoryResult on the view model.
			ViewModel.ProductHistoryResultObservable.Subscribe(
				ViewModel.ProcessProductHistoryResult).DisposeWith(disposable);
		}
	}
}
