/*
 * Connects a warranty success view model to this view while it is active: the description text,
 * the OK button's command, and a subscription to the model type stream. Every binding is tied to
 * the activation disposable, so each one is released when the view deactivates.
 */
using System;
using System.Reactive.Disposables;
using Obroria.RobotCore.Content.Models;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Warranty.WarrantySuccessModal
{
    public partial class WarrantySuccessModalContent : ObroriaContentView<WarrantySuccessModalViewModel>
    {
        public WarrantySuccessModalContent(WarrantySuccessModalViewModel viewModel)
        {
            InitializeComponent();
            // The view model is assigned before activation because the bindings below read it.
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                // Bind Text from ViewModel
                this.Bind(ViewModel, vm => vm.RegistrationCompleteDescription, v => v.RegistrationCompleteDescription.Text).DisposeWith(disposable);

                // Bind Commands from ViewModel
                this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.OkButton).DisposeWith(disposable);

                // No handler is given, so emitted values are ignored; the subscription exists only
                // to keep the stream running while the view is active.
                ViewModel.CurrentModelTypeObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
