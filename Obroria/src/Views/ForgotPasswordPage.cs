/*
 * Forgot-password screen. The constructor stores the analytics service and view model, then
 * registers activation bindings. Email text and the email-error flag are bound two-way. One
 * loading observable drives the spinner's running and visible state and the reset button's input
 * transparency. The reset command is bound to the button. Each binding is tied to the activation
 * disposable, so it is torn down on deactivation. Every appearance reports a page view.
 */
using System.Reactive.Disposables;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms.Xaml;
using Obroria.RobotCore;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ObroriaContentPage<ForgotPasswordViewModel>
    {
        private readonly IAnalyticsService _analyticsService;
        public ForgotPasswordPage(ForgotPasswordViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();

            _analyticsService = analyticsService;

            // Assigned before activation, because the bindings below dereference ViewModel
            // directly.
            ViewModel = viewModel;

            this.WhenActivated(
                disposable =>
                {   
                    this.Bind(ViewModel, vm => vm.ShowEmailError, v => v.EmailEntry.ShowError)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.Email, v => v.EmailEntry.Text)
                        .DisposeWith(disposable);

                    ViewModel
                        .LoadingSpinnerIsVisibleObservable
                        .BindTo(this, x => x.LoadingSpinner.IsRunning)
                        .DisposeWith(disposable);

                    ViewModel
                        .LoadingSpinnerIsVisibleObservable
                        .BindTo(this, x => x.LoadingSpinner.IsVisible)
                        .DisposeWith(disposable);

                    // While loading is true the button passes touches through, so the reset
                    // command cannot be tapped again until the observable emits false.
                    ViewModel
                        .LoadingSpinnerIsVisibleObservable
                        .BindTo(this, x => x.SendPasswordResetButton.InputTransparent)
                        .DisposeWith(disposable);

                    this.BindCommand(ViewModel, vm => vm.SendPasswordResetCommand, v => v.SendPasswordResetButton)
                        .DisposeWith(disposable);
                });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            _analyticsService.TrackPageView(AnalyticsConstants.ForgotPasswordPage.PageName);
        }
    }
}
