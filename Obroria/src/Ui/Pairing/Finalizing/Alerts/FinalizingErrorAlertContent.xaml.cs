/*
 * Xamarin.Forms view for an error alert shown while pairing finalizes. The constructor stores the
 * supplied view model, and each activation subscribes to its error observable, binds the two
 * buttons to commands, and binds the icon, title, description and button labels to view-model
 * properties; every subscription is disposed when the view deactivates.
 */
using Obroria.Ui.Pairing.Finalizing.Alerts;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Reactive.Disposables;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Pairing.Finalizing.Alerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinalizingErrorAlertContent : ObroriaContentView<FinalizingErrorAlertContentViewModel>
    {
        public FinalizingErrorAlertContent(FinalizingErrorAlertContentViewModel viewModel)
        {
            InitializeComponent();

            // Assigned before activation so the bindings below have a source; the subscription
            // uses the captured parameter, while the bindings read the property.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Subscribed with no callbacks, so only the observable's own pipeline acts, and
                // only while the view is active.
                viewModel.ErrorAlertObservable.Subscribe()
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel,
                        vm => vm.TryAgainCommand,
                        v => v.TryAgainButton
                        ).DisposeWith(disposable);

                this.BindCommand(ViewModel,
                        vm => vm.CancelCommand,
                        v => v.CancelButton
                        ).DisposeWith(disposable);

                // Bind is two-way, unlike the command bindings above.
                this.Bind(ViewModel,
                        vm => vm.AlertIcon,
                        v => v.AlertIcon.Source
                       ).DisposeWith(disposable);

                this.Bind(ViewModel,
                        vm => vm.AlertTitle,
                        v => v.AlertTitle.Text
                       ).DisposeWith(disposable);

                this.Bind(ViewModel,
                        vm => vm.AlertDescription,
                        v => v.AlertDescription.Text
                       ).DisposeWith(disposable);

                this.Bind(ViewModel,
                        vm => vm.PrimaryButtonText,
                        v => v.TryAgainButton.Text
                       ).DisposeWith(disposable);

                this.Bind(ViewModel,
                        vm => vm.SecondaryButtonText,
                        v => v.CancelButton.Text
                       ).DisposeWith(disposable);
            });
        }
    }
}
