/*
 * Binds a factory-reset page to its view model while the page is on screen, with one loading
 * observable driving the spinner and blocking the reset button. Every binding and subscription is
 * added to the activation's disposable, so all are released when the page deactivates.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Obroria.Ui;
using Obroria.ViewModels;

namespace Obroria.Views
{
    public partial class FactoryResetPage : ObroriaContentPage<FactoryResetViewModel>
    {

        public FactoryResetPage(FactoryResetViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            this.WhenActivated((CompositeDisposable disposable) =>
            {
                ViewModel
                    .LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsRunning)
                    .DisposeWith(disposable);

                ViewModel
                    .LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                // Because this uses the same loading value, the button ignores taps whenever the
                // spinner shows.
                ViewModel
                    .LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.FactoryResetButton.InputTransparent)
                    .DisposeWith(disposable);

                this
                    .BindCommand(ViewModel, vm => vm.ResetRobotCommand, v => v.FactoryResetButton)
                    .DisposeWith(disposable);

                // This binding is two-way, unlike the one-way BindTo calls above.
                this.Bind(ViewModel, vm => vm.FactoryResetBody, v => v.FactoryResetBody.Text)
                    .DisposeWith(disposable);

                // Subscribing without handlers keeps this observable running during activation,
                // and its values are discarded.
                ViewModel
                    .CurrentDeviceObservable
                    .Subscribe()
                    .DisposeWith(disposable);
            });

         }
    }
}
