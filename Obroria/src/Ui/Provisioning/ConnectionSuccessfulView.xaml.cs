/*
 * Wizard screen shown after a successful connection. It shows an image and description text from
 * the view model, wires the Next button to the view model's command, and makes that button ignore
 * taps while the spinner observable emits true. All subscriptions are made on activation and
 * disposed on deactivation.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Obroria.RobotCore.Wizard;
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionSuccessfulView : ObroriaContentView<ConnectionSuccessfulViewModel>, IDurableWizardView
    {
        public ConnectionSuccessfulView(ConnectionSuccessfulViewModel viewModel)
        {
            InitializeComponent();

            // Set before activation so the bindings below have a source.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);

                // While true, InputTransparent lets touches pass through, so Next cannot fire
                // during loading.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, view => view.NextButton.InputTransparent)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.WifiConnectedSuccessfullyImage, v => v.WifiConnectedSuccessfullyImage.Source)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ConnectionSuccessfulDesc, v => v.ConnectionSuccessfulDesc.Text)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton, "Clicked")
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Taken from the type name, so renaming the class changes the key.
        /// </summary>
        public string PageKey => nameof(ConnectionSuccessfulView);
    }
}
