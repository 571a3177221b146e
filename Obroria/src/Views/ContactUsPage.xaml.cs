/*
 * Connects the contact view model to the page's controls while the page is active. Commands drive
 * the email and call gestures and the debug-log button, and view model values fill the language
 * warning, phone number and working-hours labels. One loading observable shows the spinner and
 * makes the three actions ignore input. Each binding is disposed when the page deactivates.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Services;
using Obroria.Ui;
using Obroria.Ui.Effects;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class ContactUsPage : ObroriaContentPage<ContactUsViewModel>
    {
        public ContactUsPage(ContactUsViewModel viewModel)
        {
            InitializeComponent();

            // ViewModel must be set before activation, because the activation block reads its
            // observables directly rather than through a binding.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.EmailCustomerCareCommand, v => v.EmailCustomerCareGesture).DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CallUsCommand, v => v.CallUsGesture).DisposeWith(disposable);
                
                // The button is bound through its Clicked event, which is named explicitly here.
                this.BindCommand(ViewModel, vm => vm.UploadDebugLogCommand, v => v.UploadDebugLogButton, nameof(Button.Clicked)).DisposeWith(disposable);

                // The value is inverted, so the warning shows only when the user's language is not
                // available: false gives a visible warning.
                this.OneWayBind(ViewModel, vm => vm.IsMyLanguageAvailable, v => v.SupportMultiLanguageWarning.IsVisible,
                    show => !show).DisposeWith(disposable);
                
                this.OneWayBind(ViewModel, vm => vm.PhoneSupportWarning,
                    v => v.SupportMultiLanguageWarning.Text).DisposeWith(disposable);
                
                this.OneWayBind(ViewModel, vm => vm.MySupportedLanguage.Phone,
                    v => v.PhoneNumber.Text).DisposeWith(disposable);
                
                this.OneWayBind(ViewModel, vm => vm.MySupportedLanguage.WorkingHours,
                        v => v.WorkingHours.Text)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

                // While the spinner shows, each action frame is input-transparent, so taps are
                // ignored until loading ends.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.EmailConsumerCareButtonFrame.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.CallUsButtonFrame.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.UploadDebugLogButton.InputTransparent).DisposeWith(disposable);
                // These handler-free subscriptions last only until deactivation.
                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
                
                ViewModel.AnySupportedLanguageAvailableObservable.Subscribe().DisposeWith(disposable);
                
                ViewModel.AvailablePhoneSupportLanguageObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
