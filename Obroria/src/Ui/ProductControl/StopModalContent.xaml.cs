/*
 * Builds a modal view's content and, only while the view is active, binds its dock, end-clean and
 * cancel buttons to view-model commands. It also drives the spinner from one loading observable,
 * and every binding is disposed when the view deactivates.
 */
using Obroria.Ui;
using ReactiveUI;
using System.Reactive.Disposables;
using Obroria.ViewModels;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopModalContent : ObroriaContentView<StopModalViewModel>
    {
        public StopModalContent(StopModalViewModel viewModel)
        {
            InitializeComponent();
            // Assigned before activation so the bindings below read a set view model.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // StopModal commands              
                this.BindCommand(viewModel, vm => vm.DockButtonCommand, v => v.DockButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.EndCleanButtonCommand, v => v.EndCleanButton).DisposeWith(disposable);			
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CancelButton).DisposeWith(disposable);
				

                // Loading spinner view visibility
                ViewModel.LoadingSpinnerVisibleObservable
                         .BindTo(this, v => v.Spinner.IsRunning)
                         .DisposeWith(disposable);

                // The same observable feeds both properties, so the spinner is hidden exactly when
                // it stops running.
                ViewModel.LoadingSpinnerVisibleObservable
                         .BindTo(this, v => v.Spinner.IsVisible)
                         .DisposeWith(disposable);
            });
        }
    }
}
