/*
 * Hosts the wizard step telling the user to turn on the robot's Wi-Fi, wiring its view model to
 * the XAML controls. On each activation it subscribes to the spinner observable, blocks Next
 * button taps while loading, binds both buttons to commands and binds the image and texts; all
 * bindings are disposed on deactivation.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.RobotCore.Wizard;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurnOnRobotWifiInstructionView : ObroriaContentView<TurnOnRobotWifiInstructionViewModel>, IDurableWizardView
    {
        public TurnOnRobotWifiInstructionView(TurnOnRobotWifiInstructionViewModel viewModel)
        {
            InitializeComponent();
            // Assigned before WhenActivated runs, so the bindings below have a view model to
            // attach to.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe()
                         .DisposeWith(disposable);

                // InputTransparent is true whenever the spinner is visible, so taps on Next are
                // ignored during loading.
                ViewModel.LoadingSpinnerIsVisibleObservable
                         .BindTo(this, v => v.NextButton.InputTransparent)
                         .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton, nameof(NextButton.Clicked))
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.NotFlashingCommand, v => v.NotFlashingButton, nameof(NextButton.Clicked))
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.WifiImageSource, v => v.ModelImage.Source)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.WifiTitle, v => v.WifiTitle.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.OkButtonText, v => v.NextButton.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.WifiInstructions, v => v.WifiInstructions.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.WifiIconNotFlashingDescription, v => v.NotFlashingButton.Text)
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Fixed key for this page from IDurableWizardView.
        /// </summary>
        public string PageKey => "TurnOnRobotWifiInstructionView";
    }
}
