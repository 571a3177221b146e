/*
 * Shows the product set-up step of pairing, where the user can either start pairing or skip it.
 * The constructor sets the view model, and activation wires both buttons to its commands and to
 * its loading-spinner state. Each time the page appears, a page view is sent to analytics.
 */
using System.Reactive.Disposables;
using Obroria.RobotCore;
using ReactiveUI;
using ReactiveUI.XamForms;
using Obroria.ViewModels;
using Obroria.Controls;
using Obroria.Ui;

namespace Obroria.Views
{
    public partial class SetUpProductPage : ObroriaContentPage<SetUpProductPageViewModel>
    {
        private readonly IAnalyticsService _analyticsService;

        public SetUpProductPage(SetUpProductPageViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;

            ViewModel = viewModel;
            
            // These bindings exist only while the page is active, and DisposeWith removes them on
            // deactivation so repeated activations don't stack subscriptions.
            this.WhenActivated(disposable =>
            {
                // While the spinner is visible, both buttons are input-transparent, so taps don't
                // reach them.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.GetStartedButton.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.SkipButton.InputTransparent).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.GetStartedWithPairingCommand, v => v.GetStartedButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SkipPairingCommand, v => v.SkipButton).DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so returning to the page logs another view.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.SetUpProductPage);
        }
    }
}
