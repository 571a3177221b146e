/*
 * Shows a form for joining a Wi-Fi network by hand, with SSID, password, security type and
 * channel, and ties each control to the view model. The bindings are made only while the page is
 * active, and they are dropped again when it deactivates. The view model decides what is valid and
 * when errors or the password field show. The page's own job is to forward input, run the Next and
 * Close commands, and log a page view each time it appears.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Controls;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WifiOtherNetworkPage : ObroriaContentPage<WifiOtherNetworkPageViewModel>
    {
        private readonly IAnalyticsService _analyticsService;

        public WifiOtherNetworkPage(WifiOtherNetworkPageViewModel viewModel, IAnalyticsService analyticsService)
        {
            // Must run before the activation block below, which uses the named controls from the
            // XAML.
            InitializeComponent();

            _analyticsService = analyticsService;

            ViewModel = viewModel;

            // Each binding is added to the disposable, so deactivation removes it and reactivation
            // doesn't stack duplicate bindings.
            this.WhenActivated((CompositeDisposable disposable) =>
            {
                // These bindings are two-way, so the entry can also change the error flag in the
                // view model.
                this.Bind(ViewModel, vm => vm.ShowSsidError, v => v.SsidEntry.ShowError)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ShowPasswordError, v => v.PasswordEntry.ShowError)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowSecurityTypeError, v => v.SecurityTypeRequiredLabel.IsVisible)
                    .DisposeWith(disposable);
                // The same flag drives both the labels and the entry, so they always show or hide
                // together.
                this.OneWayBind(ViewModel, vm => vm.PasswordVisible, v => v.PasswordEntryLabels.IsVisible)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.PasswordVisible, v => v.PasswordEntry.IsVisible)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.Ssid, v => v.SsidEntry.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.Password, v => v.PasswordEntry.Text)
                    .DisposeWith(disposable);

                this.OneWayBind(viewModel, vm => vm.SecurityTypes, v => v.SecurityTypePicker.ItemsSource)
                    .DisposeWith(disposable);
                // The picker's SelectedIndex is an index into the SecurityTypes list bound just
                // above.
                this.Bind(viewModel, vm => vm.SecurityTypesSelectedIndex, v => v.SecurityTypePicker.SelectedIndex)
                    .DisposeWith(disposable);

                this.OneWayBind(viewModel, vm => vm.Channels, v => v.ChannelPicker.ItemsSource)
                    .DisposeWith(disposable);
                this.Bind(viewModel, vm => vm.ChannelSelectedIndex, v => v.ChannelPicker.SelectedIndex)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton)
                    .DisposeWith(disposable);

                SsidEntry.NextView = PasswordEntry;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing fires on every appearance, so returning to this page logs another view.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.WifiOtherNetworkPage);
        }

    }
}
