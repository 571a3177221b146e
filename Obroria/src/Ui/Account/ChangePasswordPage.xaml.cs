/*
 * Connects the change-password page to its view model. The view model is stored before the XAML is
 * built. On each activation, the code binds the loading spinner, the error flags, the three
 * password entries and the button command, and these bindings are released when the page
 * deactivates.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Account
{
    public partial class ChangePasswordPage : ObroriaContentPage<ChangePasswordViewModel>
    {
        public ChangePasswordPage(ChangePasswordViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();

            // Everything added to the disposable is disposed on deactivation, so bindings do not
            // pile up when the page is shown again.
            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsRunning).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // While the spinner shows, taps on the button are ignored.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.ChangePasswordButton.InputTransparent).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowNewPasswordError, v => v.NewPasswordEntry.ShowError).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ShowConfirmPasswordError, v => v.ConfirmPasswordEntry.ShowError).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CurrentPassword, v => v.CurrentPasswordEntry.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.NewPassword, v => v.NewPasswordEntry.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ConfirmPassword, v => v.ConfirmPasswordEntry.Text).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ChangePasswordCommand, v => v.ChangePasswordButton).DisposeWith(disposable);

                // Chains the entries current, then new, then confirm; confirm gets no NextView.
                CurrentPasswordEntry.NextView = NewPasswordEntry;
                NewPasswordEntry.NextView = ConfirmPasswordEntry;
            });
        }
    }
}
