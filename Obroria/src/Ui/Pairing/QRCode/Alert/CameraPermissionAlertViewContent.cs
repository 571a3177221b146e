/*
 * Shows the camera-permission alert by loading its XAML layout, attaching the given view model,
 * and on each activation binding the OK button's click and text and the denied description's
 * visibility to it, disposing those bindings on deactivation.
 */
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.ViewModels;
using ReactiveUI;

namespace Obroria.Ui.Pairing.QRCode.Alert {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class CameraPermissionAlertViewContent : ObroriaContentView<CameraPermissionAlertViewModel> {
        public CameraPermissionAlertViewContent (CameraPermissionAlertViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            this.WhenActivated(disposable => {
                this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.OkButton, "Clicked")
                    .DisposeWith(disposable);
                
                this.Bind(ViewModel, vm => vm.OkButtonText, v => v.OkButton.Text)
                    .DisposeWith(disposable);

                // The denied description is visible only while PermissionIsDenied is true.
                this.Bind(ViewModel, vm => vm.PermissionIsDenied, v => v.DeniedDescription.IsVisible)
                    .DisposeWith(disposable);
            });
        }
    }
}
