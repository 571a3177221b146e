/*
 * Connects a RemoveRobotViewModel to the page's spinner, switch, title and remove button. All
 * bindings and subscriptions are made inside WhenActivated and added to its disposable, so they
 * live only while the page is active and are released on deactivation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoveRobotPage : ObroriaContentPage<RemoveRobotViewModel>
    {
        
        public RemoveRobotPage(RemoveRobotViewModel viewModel)
        {
            InitializeComponent();
            // ViewModel must be set before activation, because the activation block reads
            // ViewModel's observables directly.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsRunning)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);
                // The same flag that shows the spinner makes the button ignore touches, so it
                // cannot be pressed again while loading.
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.RemoveRobotButton.InputTransparent)
                    .DisposeWith(disposable);

                // Two-way binding: toggling the switch writes IsFactoryReset, and changes to
                // IsFactoryReset update the switch.
                this.Bind(ViewModel, vm => vm.IsFactoryReset, v => v.ClearInfoSwitch.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.RemoveTitle, v => v.Title)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.RemoveRobotCommand, v => v.RemoveRobotButton)
                    .DisposeWith(disposable);

                // Subscribing with no handler only keeps this observable running while the page is
                // active.
                ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
