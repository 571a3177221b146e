/*
 * Wires the account preferences view model to the page's controls while the page is active: save
 * and unit-change commands, two-way language picker and units text bindings, and a loading flag
 * that shows a spinner and blocks form input. When the page disappears, any pending language
 * update is cancelled through the view model's token source.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Account
{
    public partial class AccountPreferences : ObroriaContentPage<AccountPreferencesViewModel>
    {
        public AccountPreferences(AccountPreferencesViewModel viewModel)
        {
            ViewModel = viewModel;

            InitializeComponent();

            // Every binding is added to the activation disposable, so it is torn down when the
            // page deactivates and recreated on the next activation.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.SaveChangesCommand, v => v.SaveChangesButton, "Clicked").DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ChangeUnitsCommand, v => v.ChangeUnitsGestureRecognizer).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SelectedLanguageIndex, v => v.LanguagePicker.SelectedIndex).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SelectedLanguage, v => v.LanguagePicker.SelectedItem).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CurrentUnitOfMeasurementHeader, v => v.UnitsHeaderLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CurrentUnitOfMeasurementDesc, v => v.UnitsDesc.Text).DisposeWith(disposable);

                ViewModel.IsLoadingObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // While loading is true, the form stops receiving input, so it cannot be edited
                // mid-load.
                ViewModel.IsLoadingObservable.BindTo(this, v => v.AccountPreferencesForm.InputTransparent).DisposeWith(disposable);
                ViewModel.IsLoadingObservable.Subscribe().DisposeWith(disposable);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Cancel can throw, for example when the token source has already been disposed or a
            // registered callback fails.
            try
            {
                // Null-conditionals mean nothing is cancelled when there is no view model or no
                // token source.
                this.ViewModel?.UpdateLanguageCancellationTokenSource?.Cancel();
            }
            catch
            {
                // Ignore, we're leaving the page anyway.
            }
        }
    }
}
