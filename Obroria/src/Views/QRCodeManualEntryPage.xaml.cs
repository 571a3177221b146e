/*
 * Shows a form for entering robot pairing details by hand: a model picker, entries for serial
 * number, SSID and Wi-Fi password, and a Next button. While the page is active, these controls and
 * their error flags are bound to the view model, and each time it appears, a page view is sent to
 * analytics.
 */
using System;
using System.Reactive.Disposables;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;

namespace Obroria.Views
{
	public partial class QRCodeManualEntryPage : ObroriaContentPage<QRCodeManualEntryViewModel>
	{
		private readonly IAnalyticsService _analyticsService;

		public QRCodeManualEntryPage(QRCodeManualEntryViewModel viewModel, IAnalyticsService analyticsService)
		{
			InitializeComponent();
			_analyticsService = analyticsService;
			ViewModel = viewModel;

			// Bindings are made on each activation and released on deactivation through the
			// disposable, so none outlive the active page.
			this.WhenActivated(disposable =>
			{
				// While the observable emits true, the Next button ignores input, so taps during
				// loading do nothing.
				ViewModel.LoadingSpinnerIsVisibleObservable
					.BindTo(this, v => v.NextButton.InputTransparent)
					.DisposeWith(disposable);

				this.Bind(ViewModel, vm => vm.ShowRobotModelNumberError, v => v.ModelNumberPicker.ShowError).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ShowRobotSerialNumberError, v => v.SerialNumberEntry.ShowError).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ShowRobotSsidError, v => v.SsidEntry.ShowError).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ShowRobotWifiPasswordError, v => v.PasswordEntry.ShowError).DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.ModelNumberOptions, v => v.ModelNumberPicker.ItemsSource).DisposeWith(disposable);
				// Index and item are both bound two-way, so a change on either side updates the
				// other.
				this.Bind(ViewModel, vm => vm.SelectedModelNumberIndex, v => v.ModelNumberPicker.SelectedIndex).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.SelectedModelNumber, v => v.ModelNumberPicker.SelectedItem).DisposeWith(disposable);

				this.Bind(ViewModel, vm => vm.RobotSerialNumber, v => v.SerialNumberEntry.Text).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.RobotSsid, v => v.SsidEntry.Text).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.RobotWifiPassword, v => v.PasswordEntry.Text).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ssidPrefix, v => v.ssidPrefixLabel.Text).DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.NextSelectedCommand, v => v.NextButton, "Clicked").DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.ShowFindProductDetailsHelpScreen, v => v.ShowFindProductDetailsScreenGesture).DisposeWith(disposable);

				// Chains the entries in order: serial number, then SSID, then password.
				SerialNumberEntry.NextView = SsidEntry;
				SsidEntry.NextView = PasswordEntry;

				// These empty subscriptions keep both observables subscribed only while the page
				// is active.
				ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
				ViewModel.CurrentModelTypeObservable.Subscribe().DisposeWith(disposable);
			});
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// This runs on every appearance, not once per page instance, so returning to the page
			// logs another view.
			_analyticsService.TrackPageView(AnalyticsConstants.Pairing.QRCodeManualEntryPage);
		}
	}
}
