/*
 * Account screen that connects the view model's properties and commands to the page's controls
 * only while the page is active. Inside the activation block, two-way bindings feed the version
 * label and the visibility of two sections, and each tap gesture or button is bound to its
 * command. Every binding is tied to the activation disposable, so it is torn down when the page
 * deactivates. Appearing refreshes the version text, and the hardware back button is redirected to
 * the view model.
 */
using Obroria.Controls;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPage : ObroriaContentPage<AccountViewModel>
    {
        public AccountPage(AccountViewModel viewModel)
        {
            InitializeComponent();

            // Assigned before activation because the activation block reads ViewModel directly for
            // the spinner subscriptions and would throw if it were null.
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.AppVersion, v => v.AppVersionLabel.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowNotificationPreferencesFrame, v => v.NotificationPreferencesFrame.IsVisible)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.AccountInformationCommand, v => v.AccountInformationGestureRecognizer)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.AccountPreferencesCommand, v => v.AccountPreferencesGestureRecognizer)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.LogoutCommand, v => v.LogOutButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.NotificationsCommand, v => v.NotificationsGestureRecognizer)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ChangePasswordCommand, v => v.ChangePasswordGestureRecognizer)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.PrivacyPolicyCommand, v => v.PrivacyPolicyGestureRecognizer)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.DeleteAccountCommand, v => v.DeleteAccountGestureRecognizer)
                   .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.AlexaCommand, v => v.AlexaGestureRecognizer)
                   .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowAlexaAccountMenuItem, v => v.AlexaAccountMenuItem.IsVisible)
                    .DisposeWith(disposable);

                // The same spinner observable feeds both IsRunning and IsVisible, so the spinner
                // spins exactly when it is shown; each BindTo is a separate subscription.
                ViewModel.LoadingSpinnerVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsRunning)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerVisibleObservable
                    .Subscribe()
                    .DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only at construction, so the version is set again each
            // time the page returns to view.
            ViewModel.SetAppVersionAndBuildNumber();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            ViewModel.OpenLandingPage();
            // Returning true marks the press as handled, which suppresses the default back
            // navigation and leaves the view model's landing-page navigation as the only effect.
            return true;
        }
    }
}
