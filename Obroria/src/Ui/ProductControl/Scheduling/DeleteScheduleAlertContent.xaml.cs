/*
 * Binds a delete-schedule confirmation view to its view model: apply and cancel buttons run its
 * commands, and one observable drives the loading spinner. All bindings are made on activation and
 * disposed on deactivation.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteScheduleAlertContent : ObroriaContentView<DeleteScheduleAlertContentViewModel>
    {
        public DeleteScheduleAlertContent(DeleteScheduleAlertContentViewModel viewModel)
        {
            InitializeComponent();

            // Must be set here, because the activation block dereferences ViewModel directly.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.ApplyCommand, v => v.ApplyButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton)
                    .DisposeWith(disposable);

                // One observable feeds both IsRunning and IsVisible, so the spinner animates only
                // while shown.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsRunning)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);
            });
        }
    }
}
