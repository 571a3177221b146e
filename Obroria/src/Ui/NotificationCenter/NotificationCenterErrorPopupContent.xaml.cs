/*
 * Shows a notification-center error view model and wires its OK command to the OK button's Clicked
 * event while the view is active.
 */
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Disposables;

namespace Obroria.Ui.NotificationCenter
{
    public partial class NotificationCenterErrorPopupContent : ObroriaContentView<NotificationCenterErrorViewModel> {
	    public NotificationCenterErrorPopupContent(NotificationCenterErrorViewModel viewModel) {
            InitializeComponent();

            ViewModel = viewModel;

            // Bindings added to this disposable are released on deactivation, so each activation
            // sets up a fresh binding.
            this.WhenActivated(disposable => {
                this.BindCommand(viewModel, vm => vm.OkCommand, v => v.OkButton, "Clicked")
                    .DisposeWith(disposable);
            });
        }
    }
} 
