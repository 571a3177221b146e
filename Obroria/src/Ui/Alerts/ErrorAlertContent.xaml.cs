/*
 * Shows an error alert whose icon, title, description and video button follow an
 * ErrorAlertViewModel. While the view is active, it subscribes to the model's alert stream and
 * keeps the bindings alive. All subscriptions are released on deactivation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using Obroria.Controls;
using Obroria.Internationalization;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Alerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorAlertContent : ObroriaContentView<ErrorAlertViewModel>
    {
        public ErrorAlertContent(ErrorAlertViewModel viewModel)
        {
            InitializeComponent();

            this.ViewModel = viewModel;

            // Everything registered here is disposed when the view deactivates, so an inactive
            // view stops reacting to alert changes.
            this.WhenActivated(disposable =>
            {
                // The empty Subscribe is what starts the view model's Do side effects. Without it,
                // the alert properties would never be filled from the store.
                viewModel.ErrorAlertObservable
                    .Subscribe()
                    .DisposeWith(disposable);
                this.Bind(base.ViewModel, vm => vm.AlertIcon, v => v.AlertIcon.Source).DisposeWith(disposable);
                this.Bind(base.ViewModel, vm => vm.AlertTitle, v => v.AlertTitle.Text)
                    .DisposeWith(disposable);
                this.Bind(base.ViewModel, vm => vm.AlertDescription, v => v.AlertDescription.Text).DisposeWith(disposable);
                // The video button is hidden unless the current alert reports a video.
                this.Bind(base.ViewModel, vm => vm.AlertHasVideo, v => v.AlertVideoLinkButton.IsVisible).DisposeWith(disposable);
                this.BindCommand(base.ViewModel, vm => vm.WatchVideoCommand, v => v.AlertVideoLinkButton, nameof(AdaptiveButton.Clicked)).DisposeWith(disposable);
            });
        }
    }
}
