/*
 * Shows crosswave maintenance information: the image, description and header text are bound both
 * ways to the view model, and the OK button runs the view model's OK command.
 */
using System.Reactive.Disposables;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.CrosswaveMaintenance
{
    public partial class CrosswaveMaintenanceInformationContent :
        ObroriaContentView<CrosswaveMaintenanceInformationViewModel>
    {
        public CrosswaveMaintenanceInformationContent(CrosswaveMaintenanceInformationViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            // Each binding is created when the view activates and is disposed when it deactivates,
            // so bindings do not pile up across repeated appearances.
            this.WhenActivated
            (
                disposable =>
                {
                    this.Bind(ViewModel, vm => vm.ImageSource, v => v.TypeImage.Source)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.TypeDescription, v => v.TypeInformation.Text)
                        .DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.TypeInformationHeader, v => v.TypeInformationHeader.Text)
                        .DisposeWith(disposable);

                    // The command is attached to the button's Clicked event by name, so each click
                    // runs OkCommand.
                    this.BindCommand(viewModel,
                            vm => vm.OkCommand,
                            v => v.OkButton,
                            nameof(OkButton.Clicked))
                        .DisposeWith(disposable);
                });
        }
    }
}
