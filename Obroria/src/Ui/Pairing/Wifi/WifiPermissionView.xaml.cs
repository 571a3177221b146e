/*
 * Shows a Wi-Fi step of a pairing wizard. Its title, description, image and next-button text use
 * ReactiveUI two-way bindings to a view model given to the constructor, and the button runs that
 * view model's NextCommand.
 */
using System.Reactive.Disposables;
using Obroria.RobotCore.Wizard;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI.XamForms;

namespace Obroria.Ui.Pairing.Wifi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WifiPermissionView : ObroriaContentView<WifiPermissionViewModel>, IDurableWizardView
    {
        public WifiPermissionView(WifiPermissionViewModel viewModel)
        {
            InitializeComponent();

            // The view model is set before activation, so the bindings made in WhenActivated have
            // a source to read from.
            ViewModel = viewModel;

            // Bindings are created on each activation and released when the view deactivates, so
            // repeated visits do not stack subscriptions.
            this.WhenActivated(
                disposable =>
                {
                    this.Bind(ViewModel, vm => vm.WifiJoinTitle, v => v.WifiJoinTitle.Text)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.WifiJoinDescription, v => v.WifiJoinDescription.Text)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.WifiImageSource, v => v.WifiJoinImage.Source)
                        .DisposeWith(disposable);

                    this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.NextButtonText, v => v.NextButton.Text)
                        .DisposeWith(disposable);
                });
        }

        /// <summary>
        /// The key is the class name, the same for every instance of this view.
        /// </summary>
        public string PageKey => nameof(WifiPermissionView);
    }
}
