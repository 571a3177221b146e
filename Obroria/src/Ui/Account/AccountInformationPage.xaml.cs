/*
 * Connects an account-details form to its view model. The constructor stores the view model,
 * builds the XAML controls and registers all bindings inside a WhenActivated block, so they are
 * torn down on deactivation and rebuilt on the next activation. Two-way bindings carry typed text,
 * picker indices, the birthday date and error flags both ways. One-way bindings push lists,
 * postal-code mask hints, keyboard, date format and loading state into the view. Command bindings
 * hook up the gender buttons, save button and change-password tap, and activation also subscribes
 * to the view model's contact-info observable and sets the entry focus chain.
 */
using System;
using Obroria.Controls;
using System.Reactive.Disposables;
using ReactiveUI.XamForms;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Obroria.Ui.Models;

namespace Obroria.Ui.Account
{
    public partial class AccountInformationPage : ReactiveObroriaContentPage<AccountInformationViewModel>
    {
        public AccountInformationPage(AccountInformationViewModel viewModel)
        {
            // The activation block reads ViewModel directly (UserContactInfoObservable), so it
            // must already be non-null when the page activates.
            ViewModel = viewModel;

            InitializeComponent();
            // This keyboard holds only until activation, when the one-way PostalCodeKeyboard
            // binding below pushes the view model's keyboard onto the same property.
            PostalCodeEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);

            // Every binding and subscription is added to this disposable, so all are disposed on
            // deactivation; the NextView and picker update-mode assignments at the end also rerun
            // on each activation.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel,
                          vm => vm.FirstName,
                          v => v.FirstNameEntry.Text)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.LastName,
                          v => v.LastNameEntry.Text)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.Email,
                          v => v.EmailEntry.Text)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.Address1,
                          v => v.Address1Entry.Text)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.Address2,
                          v => v.Address2Entry.Text)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.City,
                          v => v.CityEntry.Text)
                          .DisposeWith(disposable);

                // Unlike the other entries this binds Value rather than Text; the entry's Mask,
                // Watermark, Keyboard and HasError are fed by separate bindings below.
                this.Bind(ViewModel,
                          vm => vm.PostalCode,
                          v => v.PostalCodeEntry.Value)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.PhoneNumber,
                          v => v.PhoneNumberEntry.Text)
                          .DisposeWith(disposable);

                // Gender selection is shown only through these view-model styles; the buttons
                // themselves are bound to FemaleSelectedCommand and MaleSelectedCommand further
                // down.
                this.Bind(ViewModel,
                          vm => vm.FemaleButtonStyle,
                          v => v.FemaleButton.Style)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.MaleButtonStyle,
                          v => v.MaleButton.Style)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.StatePickerBorderColor,
                          v => v.StatePicker.BorderColor)
                          .DisposeWith(disposable);

                // ShowState drives both the picker and its label, so the state field appears and
                // disappears as a pair.
                this.Bind(ViewModel,
                          vm => vm.ShowState,
                          v => v.StatePicker.IsVisible)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.ShowState,
                          v => v.StateLabel.IsVisible)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.CountryPickerBorderColor,
                          v => v.CountryPicker.BorderColor)
                          .DisposeWith(disposable);

                // Selections travel as indices, so they only mean something against the current
                // StatesList and CountriesList that are bound one-way below as the pickers'
                // ItemsSource.
                this.Bind(ViewModel,
                          vm => vm.SelectedStateIndex,
                          v => v.StatePicker.SelectedIndex)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.SelectedCountryIndex,
                          v => v.CountryPicker.SelectedIndex)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.BirthdayDateTime,
                          v => v.BirthdayDatePicker.Date)
                          .DisposeWith(disposable);

                // The path goes through PostalCodeMask, so if the view model swaps in a different
                // mask object, ReactiveUI follows the whole chain and the entry picks up the new
                // mask.
                this.Bind(ViewModel,
                          vm => vm.PostalCodeMask.Mask,
                          v => v.PostalCodeEntry.Mask)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.IsPhoneNumberHasError,
                          v => v.PhoneNumberEntry.ShowError)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.IsPostalCodeHasError,
                          v => v.PostalCodeEntry.HasError)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.PostalCodeError,
                          v => v.InvalidPostalCodeError.Text)
                          .DisposeWith(disposable);

                // The watermark comes from the same PostalCodeMask object as the mask, so both
                // change together when the mask object is replaced.
                this.OneWayBind(ViewModel,
                                vm => vm.PostalCodeMask.Watermark,
                                v => v.PostalCodeEntry.Watermark)
                                .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                                vm => vm.PostalCodeKeyboard,
                                v => v.PostalCodeEntry.Keyboard)
                                .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                          vm => vm.CountriesList,
                          v => v.CountryPicker.ItemsSource)
                          .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                          vm => vm.StatesList,
                          v => v.StatePicker.ItemsSource)
                          .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                                vm => vm.CultureDateFormat,
                                v => v.BirthdayDatePicker.Format)
                                .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                                vm => vm.LabelTextColor,
                                v => v.BirthdayLabel.TextColor)
                                .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                                vm => vm.BirthdayString,
                                v => v.BirthdayLabel.Text)
                                .DisposeWith(disposable);

                // Shows the "unable to retrieve data" view whenever the view model reports a
                // profile error.
                this.OneWayBind(ViewModel,
                                vm => vm.ShowProfileError,
                                v => v.UnableToRetrieveDataView.IsVisible)
                                .DisposeWith(disposable);

                // The country error flag controls the visibility of AddressInvalidError, not an
                // error state on the country picker.
                this.Bind(ViewModel,
                          vm => vm.ShowCountryError,
                          v => v.AddressInvalidError.IsVisible)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.ShowFirstNameError,
                          v => v.FirstNameEntry.ShowError)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.ShowLastNameError,
                          v => v.LastNameEntry.ShowError)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.ShowAddress1Error,
                          v => v.Address1Entry.ShowError)
                          .DisposeWith(disposable);

                this.Bind(ViewModel,
                          vm => vm.ShowCityError,
                          v => v.CityEntry.ShowError)
                          .DisposeWith(disposable);

                this.BindCommand(ViewModel,
                   vm => vm.FemaleSelectedCommand,
                   v => v.FemaleButton)
                   .DisposeWith(disposable);

                this.BindCommand(ViewModel,
                               vm => vm.MaleSelectedCommand,
                               v => v.MaleButton)
                               .DisposeWith(disposable);
                // For a Button, BindCommand also ties the button's enabled state to the command's
                // CanExecute, so saving is blocked whenever the view model disallows it.
                this.BindCommand(ViewModel,
                               vm => vm.SaveChangesCommand,
                               v => v.SaveChangesButton)
                               .DisposeWith(disposable);

                // Bound to a gesture recognizer instead of a button, so tapping whatever view
                // hosts ChangePasswordGestureRecognizer runs the command.
                this.BindCommand(ViewModel,
                    vm => vm.ChangePasswordCommand,
                    v => v.ChangePasswordGestureRecognizer)
                    .DisposeWith(disposable);

                // The same flag both shows the spinner and makes the form input-transparent, so
                // the form ignores touches for as long as loading is shown.
                this.OneWayBind(ViewModel,
                                vm => vm.LoadingSpinnerIsVisible,
                                v => v.AccountInfoForm.InputTransparent)
                                .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                                vm => vm.LoadingSpinnerIsVisible,
                                v => v.LoadingSpinner.IsVisible)
                                .DisposeWith(disposable);

                // Subscribing with no handlers just starts the observable's work; disposing with
                // the page stops it when the page deactivates.
                ViewModel.UserContactInfoObservable.Subscribe().DisposeWith(disposable);

                // The focus chain for "next" runs first name → last name → address 1 → address 2 →
                // city; the fields after city get no NextView here.
                FirstNameEntry.NextView = LastNameEntry;
                LastNameEntry.NextView = Address1Entry;
                Address1Entry.NextView = Address2Entry;
                Address2Entry.NextView = CityEntry;
                // On iOS the pickers commit their selection only when picking finishes, not while
                // the wheel scrolls, so SelectedCountryIndex and SelectedStateIndex reach the view
                // model once per pick.
                CountryPicker.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUpdateMode(Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
                StatePicker.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUpdateMode(Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            });
        }
    }
}
