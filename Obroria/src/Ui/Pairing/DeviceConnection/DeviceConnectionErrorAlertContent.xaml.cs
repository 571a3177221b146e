/*
 * Shows a device-connection error alert whose icon, title, description and up to four bulleted
 * reasons come from the view model, and wires its three buttons to view-model commands. The view
 * model is passed in and assigned right away. Every subscription and binding is made only while
 * the view is active, and is disposed together when it deactivates.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Pairing.DeviceConnection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceConnectionErrorAlertContent : ObroriaContentView <DeviceConnectionErrorAlertContentViewModel>
    {
        public DeviceConnectionErrorAlertContent(DeviceConnectionErrorAlertContentViewModel viewModel)
        {
            // Builds the named controls from the XAML; the binding expressions below reach them
            // through properties such as TryAgainButton.
            InitializeComponent();
		
            // Must be set before activation, because the activation block dereferences ViewModel
            // directly.
            ViewModel = viewModel;

            // The block can run again on each activation, and its disposables are released on each
            // deactivation.
            this.WhenActivated(disposable =>
            {
                // Subscribes with no handlers, so whatever the observable does runs only while the
                // alert is active.
                ViewModel.ErrorAlertObservable.Subscribe().DisposeWith(disposable);

                // When the spinner flag is true, each of the three buttons ignores touches, so a
                // command cannot be started again while one is loading; false makes them tappable
                // again.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(
                    this,
                    v => v.TryAgainButton.InputTransparent).DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(
                    this,
                    v => v.ScanQRCodeButton.InputTransparent).DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(
                    this,
                    v => v.ContinueToManualEntryButton.InputTransparent).DisposeWith(disposable);

                // Each command runs on the button's Clicked event.
                this.BindCommand(
                    ViewModel,
                    vm => vm.TryAgainCommand,
                    v => v.TryAgainButton,
                    "Clicked").DisposeWith(disposable);

                this.BindCommand(
                    ViewModel,
                    vm => vm.ScanQRCodeCommand,
                    v => v.ScanQRCodeButton,
                    "Clicked").DisposeWith(disposable);

                this.BindCommand(
                    ViewModel,
                    vm => vm.EnterManuallyCommand,
                    v => v.ContinueToManualEntryButton,
                    "Clicked").DisposeWith(disposable);

                // These are two-way ReactiveUI bindings, so a change on either side updates the
                // other.
                this.Bind(
                    ViewModel,
                    vm => vm.AlertIcon,
                    v => v.AlertIcon.Source).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.AlertTitle,
                    v => v.AlertTitle.Text).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.AlertDescription,
                    v => v.AlertDescription.Text).DisposeWith(disposable);

                // Each reason row is a bullet and a label sharing one visibility flag, so both
                // show or hide together.
                this.Bind(
                    ViewModel,
                    vm => vm.ReasonOneVisible,
                    v => v.ReasonOneBullet.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonOneVisible,
                    v => v.ReasonOneLabel.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonOneText,
                    v => v.ReasonOneLabel.Text).DisposeWith(disposable);



                // The second row follows the same bullet-and-label pattern with its own flag and
                // text.
                this.Bind(
                    ViewModel,
                    vm => vm.ReasonTwoVisible,
                    v => v.ReasonTwoBullet.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonTwoVisible,
                    v => v.ReasonTwoLabel.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonTwoText,
                    v => v.ReasonTwoLabel.Text).DisposeWith(disposable);




                this.Bind(
                    ViewModel,
                    vm => vm.ReasonThreeVisible,
                    v => v.ReasonThreeBullet.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonThreeVisible,
                    v => v.ReasonThreeLabel.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonThreeText,
                    v => v.ReasonThreeLabel.Text).DisposeWith(disposable);




                // The fourth row is the last one; a fifth reason would need its own controls and
                // three more bindings like these.
                this.Bind(
                    ViewModel,
                    vm => vm.ReasonFourVisible,
                    v => v.ReasonFourBullet.IsVisible).DisposeWith(disposable);

                this.Bind(
                    ViewModel,
                    vm => vm.ReasonFourVisible,
                    v => v.ReasonFourLabel.IsVisible).DisposeWith(disposable);

                // Only the label gets the reason text; the bullet has no text binding.
                this.Bind(
                    ViewModel,
                    vm => vm.ReasonFourText,
                    v => v.ReasonFourLabel.Text).DisposeWith(disposable);
            });
         
        }
    }
}
