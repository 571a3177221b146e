/*
 * Registers a robot for warranty by binding controls that are declared in XAML to a
 * WarrantySettingsPageViewModel. The constructor builds the controls and stores the view model. It
 * then sets up every binding and subscription inside a WhenActivated block. Each of these is added
 * to the activation disposable, so it exists only while the page is active and is torn down on
 * deactivation. The view model supplies the state, such as visibility flags, the purchase location
 * and date, and the registration command. The page mirrors that state onto its pickers, labels,
 * containers and the PDF frame.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using System;
using Obroria.Controls;
using Obroria.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    /// <summary>
    /// A page to register the robot to get warranty.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantySettingsPage
    {
        /// <summary>
        /// A constructor to initialize the UI associated with this page.
        /// </summary>
        /// <param name="viewModel">A viewmodel needs to be bind with this page.</param>
        public WarrantySettingsPage(WarrantySettingsPageViewModel viewModel)
        {
            // Creates the named controls, such as StorePicker and LoadingSpinner, that the
            // activation block refers to, so it must run before those bindings are set up.
            InitializeComponent();

            // Must be assigned before activation, because the WhenActivated lambda reads ViewModel
            // directly to get its observables.
            ViewModel = viewModel;

            // Runs on each activation, so the bindings below are rebuilt every time the page
            // appears and are disposed every time it goes away.
            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                ViewModel.CanRegisterRobotObservable
                    .BindTo(this, v => v.SubmitWarrantyButton.IsEnabled)
                    .DisposeWith(disposable);

                // Set on each activation, so the latest selectable date is the current day rather
                // than the day the page was built.
                DatePurchasedPicker.MaximumDate = DateTime.Today;

                this.OneWayBind(
                        ViewModel,
                        vm => vm.AvailablePurchaseLocations,
                        v => v.StorePicker.ItemsSource)
                    .DisposeWith(disposable);

                // The picker selection is mirrored two ways, as the selected index here and as the
                // selected item in the next binding.
                this.Bind(
                        ViewModel,
                        vm => vm.SelectedPurchaseLocation,
                        v => v.StorePicker.SelectedIndex)
                    .DisposeWith(disposable);

                this.Bind(
                        ViewModel,
                        vm => vm.PurchaseLocation,
                        v => v.StorePicker.SelectedItem)
                    .DisposeWith(disposable);

                this.Bind(
                        ViewModel,
                        vm => vm.DatePurchased,
                        v => v.DatePurchasedPicker.Date)
                    .DisposeWith(disposable);

                // Shows the date and store of an existing registration, while the pickers above
                // collect them for a new one.
                this.Bind(
                        ViewModel,
                        vm => vm.RegistrationPurchaseDate,
                        v => v.DatePurchased.Text)
                    .DisposeWith(disposable);

                this.Bind(
                        ViewModel,
                        vm => vm.RegistrationPurchaseLocation,
                        v => v.StorePurchased.Text)
                    .DisposeWith(disposable);

                this.OneWayBind(
                        ViewModel,
                        vm => vm.ShowUnableToRetrieveDataView,
                        v => v.UnableToRetrieveDataView.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(
                        ViewModel,
                        vm => vm.ShowMainContentContainer,
                        v => v.MainContentContainer.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(
                        ViewModel,
                        vm => vm.AlreadyRegisteredFieldsAreVisible,
                        v => v.AlreadyRegisteredContainer.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(
                        ViewModel,
                        vm => vm.RegisterProductFieldsAreVisible,
                        v => v.RegistrationContainer.IsVisible)
                    .DisposeWith(disposable);

                // Runs RegisterRobotCommand when the button raises its Clicked event.
                this.BindCommand(
                        ViewModel,
                        vm => vm.RegisterRobotCommand,
                        v => v.SubmitWarrantyButton,
                        nameof(SubmitWarrantyButton.Clicked))
                    .DisposeWith(disposable);

                // The tap gesture on the PDF frame triggers the user guide selection command.
                this.BindCommand(
                        ViewModel,
                        vm => vm.SelectUserGuidePdfCommand,
                        v => v.PdfTapGesture,
                        nameof(PdfTapGesture.Tapped))
                    .DisposeWith(disposable);

                this.OneWayBind(
                        ViewModel,
                        vm => vm.UserGuidePdfExists,
                        v => v.PdfFrame.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(
                        ViewModel,
                        vm => vm.UserGuidePdf.Title,
                        v => v.PdfTitle.Text)
                    .DisposeWith(disposable);

                // These empty subscriptions ignore the values they receive. They exist only so
                // that the view model's pipelines run while the page is active. Disposing them on
                // deactivation stops those pipelines.
                ViewModel.ProductRegistrationInfoObservable.Subscribe().DisposeWith(disposable);

                ViewModel.ShowUnableToRetrieveDataViewObservable.Subscribe().DisposeWith(disposable);

                ViewModel.ConnectedDeviceObservable.Subscribe().DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);

                ViewModel.CanRegisterRobotObservable.Subscribe().DisposeWith(disposable);

                ViewModel.RegisterRobotFieldsValidObservable.Subscribe().DisposeWith(disposable);

                // On iOS, the picker commits its selection only when the user finishes picking,
                // not while scrolling. The selection bindings therefore see only the final choice.
                StorePicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);
            });
        }
    }
}
