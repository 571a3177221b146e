/*
 * Wires the robot warranty registration page to its view model. On each activation it binds
 * spinner visibility, button state, purchase details and labels, and routes both buttons' clicks
 * to view model commands. Every binding is tied to the activation's disposable, so leaving the
 * page tears them down and returning recreates them.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RobotPairingWarrantyPage : ObroriaContentPage<RobotPairingWarrantyPageViewModel>
    {
        public RobotPairingWarrantyPage(RobotPairingWarrantyPageViewModel viewModel) {
            InitializeComponent();

            // Must be assigned before activation, because the activation block dereferences
            // ViewModel directly rather than through a binding.
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // The same visibility value also makes this button and the skip button
                // input-transparent, so taps pass through them while the spinner shows.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.RegisterButton.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.SkipButton.InputTransparent).DisposeWith(disposable);
                ViewModel.CanRegisterRobot.BindTo(this, v => v.RegisterButton.IsEnabled).DisposeWith(disposable);

                // Reset on every activation, so the cap tracks the current day and no future
                // purchase date can be picked.
                DatePurchasedPicker.MaximumDate = DateTime.Today;

                this.OneWayBind(ViewModel, vm => vm.AvailablePurchaseLocations, v => v.PurchaseLocationPicker.ItemsSource).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SelectedPurchaseLocation, v => v.PurchaseLocationPicker.SelectedIndex).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DatePurchased, v => v.DatePurchasedPicker.Date).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SerialNumber, v => v.SerialNumberLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RobotModelNumber, v => v.RobotModelNumber.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RegisterTitle, v => v.RegisterTitle.Text).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RegisterRobotCommand, v => v.RegisterButton, "Clicked").DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SkipRobotRegistrationCommand, v => v.SkipButton, "Clicked").DisposeWith(disposable);

                // Handler-less subscriptions keep these pipelines running while the page is
                // active, so any side effects they carry happen even though no values are read
                // here.
                ViewModel.ThingNameObservable.Subscribe().DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
                ViewModel.RegisterRobotFieldsValidObservable.Subscribe().DisposeWith(disposable);
                ViewModel.AvailablePurchaseLocationsObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
