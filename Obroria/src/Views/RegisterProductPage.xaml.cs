/*
 * Connects a product registration form to its view model. On each activation it binds the model
 * number, serial number, purchase date and purchase location fields and their "required" labels
 * both ways, binds the register and QR-scan buttons to commands, and drives a loading spinner.
 * Every subscription is tied to the activation disposable, so it is released on deactivation and
 * rebuilt on the next activation.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class RegisterProductPage : ObroriaContentPage<RegisterProductViewModel>
    {
        public RegisterProductPage(RegisterProductViewModel viewModel)
        {
            InitializeComponent();

            // Set before the activation block runs, because that block reads ViewModel directly.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Subscribing with no handler only keeps these observables running while the page
                // is active, so any side effects in their pipelines still happen.
                ViewModel.LoadingSpinnerIsVisibleObservable
                         .Subscribe()
                         .DisposeWith(disposable);

                ViewModel.PurchaseLocationObservable
                         .Subscribe()
                         .DisposeWith(disposable);

                // Set on every activation rather than once, so a page reopened on a later day gets
                // that day as its limit.
                DatePurchasedPicker.MaximumDate = DateTime.Today;

                this.Bind(ViewModel, vm => vm.ShowModelNumberError, v => v.ModelNumberRequiredLabel.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ModelNumber, v => v.ModelNumberEntry.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowSerialNumberError, v => v.SerialNumberRequiredLabel.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SerialNumber, v => v.SerialNumberEntry.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowDatePurchasedError, v => v.DatePurchasedRequiredLabel.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.DatePurchased, v => v.DatePurchasedPicker.Date)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowSelectedPurchaseLocationError, v => v.PurchaseLocationRequiredLabel.IsVisible)
                    .DisposeWith(disposable);

                // This and the ItemsSource binding below share one picker: ItemsSource supplies
                // the choices, and SelectedItem writes the choice back to
                // SelectedPurchaseLocation.
                this.Bind(ViewModel, vm => vm.SelectedPurchaseLocation, v => v.PurchaseLocationPicker.SelectedItem)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.AvailablePurchaseLocations, v => v.PurchaseLocationPicker.ItemsSource)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowOtherPurchaseLocationError, v => v.OtherPurchaseLocationRequiredLabel.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.OtherPurchaseLocation, v => v.OtherPurchaseLocationEntry.Text)
                    .DisposeWith(disposable);

                // The free-text location field is shown only when the view model reports that the
                // "other" option is selected.
                this.OneWayBind(ViewModel, vm => vm.OtherPurchaseLocationIsSelected, v => v.OtherPurchaseLocationSection.IsVisible)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.RegisterCommand, v => v.RegisterButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ScanQRCodeCommand, v => v.ScanQRCodeButton)
                    .DisposeWith(disposable);

                // One-way from the observable, so the view model alone decides when the spinner
                // shows.
                ViewModel.LoadingSpinnerIsVisibleObservable
                         .BindTo(this, v => v.LoadingSpinner.IsVisible)
                         .DisposeWith(disposable);

                ModelNumberEntry.NextView = SerialNumberEntry;
            });
        }
    }
}
