/*
 * Drives the Wi-Fi password step of pairing. While the page is activated it ties the view model's
 * password text and error and warning flags to the password entry, its Next and close commands to
 * the two buttons, and the selected SSID stream to the label. Every subscription is disposed on
 * deactivation. Each appearance logs a page view.
 */
using System;
using Obroria.RobotCore;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;
using Obroria.Controls;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WifiPasswordPage : ObroriaContentPage<WifiPasswordPageViewModel>
    {
        private readonly IAnalyticsService _analyticsService;

        public WifiPasswordPage(WifiPasswordPageViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;

            // Assigned before the activation block, which reads ViewModel when binding.
            ViewModel = viewModel;

            this.WhenActivated((CompositeDisposable disposable) =>
            {
                // Subscribed with no handler, so the stream is only kept live for the activation
                // period.
                viewModel.SelectedNetworkObservable.Subscribe().DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowPasswordError, v => v.PasswordEntry.ShowError).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ShowCheckPasswordWarning, v => v.PasswordEntry.ShowWarning).DisposeWith(disposable);
                // Two-way binding: typing updates Password, and changes to Password refill the
                // entry.
                this.Bind(ViewModel, vm => vm.Password, v => v.PasswordEntry.Text).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton).DisposeWith(disposable);
                // One-way: each SSID the observable emits overwrites the label text.
                ViewModel.SelectedSsidObservable.BindTo(this, v => v.SsidLabel.Text).DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page logs another view.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.WifiPasswordPage);
        }
    }
}
