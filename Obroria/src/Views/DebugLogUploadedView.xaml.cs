/*
 * Binds the close button to the view model's CloseCommand while the view is active, and lets a
 * hosting popup run the same command through ClosePopup.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugLogUploadedView
    {
        public DebugLogUploadedView(DebugLogUploadedViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
            // The binding is disposed on deactivation, so it exists only while the view is shown.
            this.WhenActivated(
                disposable =>
                {
                    this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CloseButton)
                        .DisposeWith(disposable);
                });
        }

        public async void ClosePopup()
        {
            // Execute returns an observable; awaiting it subscribes, which is what runs the
            // command.
            await ViewModel.CloseCommand.Execute();
        }
    }
}
