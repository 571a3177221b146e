/*
 * Code-behind for the account creation page that connects a CreateAccountViewModel to the page's
 * controls. On each activation it binds the name, email and password values and their error flags
 * both ways, shows the view model's checkbox image, hooks two commands to buttons, and drives the
 * spinner and the create button from the loading observable. All of these bindings are disposed
 * together when the page deactivates. While the page is shown, focusing the password entry on
 * Android scrolls the page to the create button.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;

namespace Obroria.Views
{
    public partial class CreateAccountPage : ObroriaContentPage<ViewModels.CreateAccountViewModel>
    {
        public CreateAccountPage(ViewModels.CreateAccountViewModel viewModel)
        {
            InitializeComponent();

            // Assigned before WhenActivated so the bindings below have a view model to read from
            // when activation runs.
            ViewModel = viewModel;

            // Runs on each activation. Every binding is added to the disposable so it is released
            // on deactivation and not stacked on the next one.
            this.WhenActivated(disposable =>
            {
                // Two-way, so an error flag set on either the view model or the entry updates the
                // other.
                this.Bind(
                    ViewModel,
                    vm => vm.ShowFirstNameError,
                    v => v.FirstNameEntry.ShowError)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ShowLastNameError,
                    v => v.LastNameEntry.ShowError)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ShowEmailError,
                    v => v.EmailEntry.ShowError)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ShowPasswordError,
                    v => v.PasswordEntry.ShowError)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.FirstName,
                    v => v.FirstNameEntry.Text)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.LastName,
                    v => v.LastNameEntry.Text)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.Email,
                    v => v.EmailEntry.Text)
                    .DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.Password,
                    v => v.PasswordEntry.Text)
                    .DisposeWith(disposable);

                // One-way: the view model supplies the image and the button never writes it back.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.CheckBoxImage,
                    v => v.ObroriaENewsButton.ImageSource)
                    .DisposeWith(disposable);

                // The event name is given explicitly here, while the ENews binding below relies on
                // the default event.
                this.BindCommand(
                    ViewModel,
                    vm => vm.CreateAccountCommand,
                    v => v.ObroriaCreateAccountButton,
                    nameof(Button.Clicked))
                    .DisposeWith(disposable);

                this.BindCommand(
                    ViewModel,
                    vm => vm.ObroriaENewsSelectedCommand,
                    v => v.ObroriaENewsButton)
                    .DisposeWith(disposable);

                // The same loading observable feeds three targets. While it is true, the create
                // button is input-transparent, so taps on it are ignored during loading.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, x => x.ObroriaCreateAccountButton.InputTransparent)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, x => x.LoadingSpinner.IsRunning)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, x => x.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                // Links each entry to the one after it. The password entry gets no NextView.
                FirstNameEntry.NextView = LastNameEntry;
                LastNameEntry.NextView = EmailEntry;
                EmailEntry.NextView = PasswordEntry;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed here and removed in OnDisappearing, so the handler is attached only while
            // the page is visible.
            PasswordEntry.EntryFocusChanged += PasswordEntry_EntryFocused;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            PasswordEntry.EntryFocusChanged -= PasswordEntry_EntryFocused;
        }

        void PasswordEntry_EntryFocused(object sender, FocusEventArgs e)
        {
            if (e.IsFocused &&
                Device.RuntimePlatform == Device.Android)
            {
                // Animates the scroller to the create button's Y. The returned task is not
                // awaited.
                WholePageScroller.ScrollToAsync(0, ObroriaCreateAccountButton.Y, true);
            }
        }
    }
}
