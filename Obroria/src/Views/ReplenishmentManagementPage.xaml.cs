/*
 * Shows the auto-replenishment screen, tying view model state to the enroll and manage buttons and
 * sending URL requests from the view model to the device browser. Bindings exist only while the
 * page is activated. Each appearance awaits the enrollment status before subscribing to
 * NavigateToUrl, and disappearing removes that subscription.
 */
using Obroria.Events;
using Obroria.Internationalization;
using Obroria.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Ui;
using Obroria.Utils;
using System.Reactive.Linq;
using Obroria.Services;
using Obroria.RealmDatabase.Model;
using Obroria.SfListView;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReplenishmentManagementPage : ReactiveObroriaContentPage<ReplenishmentManagementViewModel>
    {
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        public ReplenishmentManagementPage(ReplenishmentManagementViewModel viewModel,
            IXamarinFormsDevice xamarinFormsDevice)
        {
            InitializeComponent();

            ViewModel = viewModel;
            _xamarinFormsDevice = xamarinFormsDevice;

            // Bindings are made on each activation and disposed on deactivation, so repeated
            // activations do not stack duplicate bindings.
            this.WhenActivated(disposable =>
            {
                this
                .Bind(ViewModel, vm => vm.IsAutoReplenishmentEnrollmentVisible, v => v.AutoReplenishmentEnrollButton.IsVisible)
                .DisposeWith(disposable);

                this
                .Bind(ViewModel, vm => vm.AutoReplenishmentManagementOpacity, v => v.AutoReplenishmentManageButton.Opacity)
                .DisposeWith(disposable);

                this
                .BindCommand(ViewModel, vm => vm.AutoReplenishmentEnrollCommand, v => v.AREnrollTapGestureRecognizer)
                .DisposeWith(disposable);

                this
                .BindCommand(ViewModel, vm => vm.AutoReplenishmentManageCommand, v => v.ARManageTapGestureRecognizer)
                .DisposeWith(disposable);
            });
        }

        protected override void OnDisappearing()
        {
            // Pairs with the subscription in OnAppearing, so only one handler is attached per
            // appearance and a hidden page opens no browser.
            ViewModel.NavigateToUrl -= OnNavigateToUrl;

            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            // The status is loaded before the handler is attached.
            await ViewModel.GetEnrollmentStatus();

            ViewModel.NavigateToUrl += OnNavigateToUrl;

            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        public void OnNavigateToUrl(string url)
        {
            // The URL is passed through unchanged.
            _xamarinFormsDevice.LaunchBrowser(url);
        }
    }
}
