/*
 * Code-behind for the sign-in screen: it ties the view model's email, password, error flags,
 * loading state and commands to the page's controls, and reports analytics. The bindings are made
 * inside WhenActivated and disposed with that activation. When the page appears it records a page
 * view. When it leaves, it records a logged-in event only if credentials now exist, then
 * dispatches LoadingComplete to the app store.
 */
using Obroria.Controls;
using Obroria.Extensions;
using Obroria.RobotCore;
using Obroria.RobotCore.Auth;
using Obroria.Styles;
using Obroria.VeldeNex;
using Obroria.Ui;
using Obroria.Utilities;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Redux.Actions.Loading;

namespace Obroria.Views
{
    public partial class SignInPage : ObroriaContentPage<SignInViewModel>
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IAppStore _appStore;
        private readonly ICredentialsService _credentialsService;

        /// <summary>
        /// The view model is assigned before activation, so the bindings made in WhenActivated have
        /// a source from the start.
        /// </summary>
        public SignInPage(SignInViewModel viewModel, IAnalyticsService analyticsService, IAppStore appStore, ICredentialsService credentialsService)
        {
            InitializeComponent();
            _appStore = appStore;
            _credentialsService = credentialsService;

            _analyticsService = analyticsService;

            ViewModel = viewModel;

            // Everything added to the disposable here is released when the page deactivates, and
            // the bindings are rebuilt on the next activation.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.ShowEmailError, v => v.EmailEntry.ShowError)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ShowPasswordError, v => v.PasswordEntry.ShowError)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.Email, v => v.EmailEntry.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.Password, v => v.PasswordEntry.Text)
                    .DisposeWith(disposable);
                // While the spinner is visible, both buttons are input-transparent, so taps do not
                // reach them during a sign-in.
                this.OneWayBind(ViewModel, vm => vm.IsLoadingSpinnerVisible, v => v.ObroriaSignInButton.InputTransparent)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsLoadingSpinnerVisible, v => v.ForgotPasswordButton.InputTransparent)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsLoadingSpinnerVisible, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SignInCommand, v => v.ObroriaSignInButton, nameof(ObroriaSignInButton.Clicked))
                    .DisposeWith(disposable);
                // Pressing return in the password entry runs the same SignInCommand as the sign-in
                // button.
                this.BindCommand(ViewModel, vm => vm.SignInCommand, v => v.PasswordEntry, nameof(PasswordEntry.Completed))
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ForgotPasswordCommand, v => v.ForgotPasswordButton, nameof(ForgotPasswordButton.Clicked))
                    .DisposeWith(disposable);

                EmailEntry.NextView = PasswordEntry;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including a return from another page, so one visit
            // can log several page views.
            _analyticsService.TrackPageView(AnalyticsConstants.SignInPage.PageName);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only a sign-in stores credentials; going back, or on to the forgot-password page, stores none.
            if (_credentialsService.DoCredentialsExist())
                _analyticsService.TrackEvent(
                  eventCategory: AnalyticsConstants.Auth.Category,
                  action: AnalyticsConstants.Auth.LoggedIn,
                  label: null,
                  value: null);
            // This is dispatched on every disappearance, whether or not a sign-in happened.
            _appStore.Dispatch(new LoadingComplete());
        }

    }
}
