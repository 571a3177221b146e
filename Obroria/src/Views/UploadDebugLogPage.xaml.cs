/*
 * Shows a page whose button runs the view model's debug-log command, and shows a spinner and
 * blocks taps on the button while the view model reports loading. The bindings are made on each
 * activation and disposed when the page deactivates.
 */
using System.Reactive.Disposables;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadDebugLogPage : ObroriaContentPage<UploadDebugLogViewModel>
    {
        public UploadDebugLogPage(UploadDebugLogViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.GenerateDebugLogCommand, view => view.GenerateDebugLogButton, "Clicked").DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // The same loading value sets InputTransparent, so taps pass through the button
                // while the spinner is showing.
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.GenerateDebugLogButton.InputTransparent).DisposeWith(disposable);
            });
        }
    }
}
