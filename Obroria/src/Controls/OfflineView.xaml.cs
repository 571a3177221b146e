/*
 * Wires an offline screen's retry and contact buttons to view-model commands, and drives the error
 * panel and loading spinner from the view model's visibility observables; every binding lives only
 * for one activation of the view.
 */
#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

using System;
using System.Reactive.Disposables;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Obroria.Ui;
using Obroria.ViewModels;

namespace Obroria.Controls
{
    public partial class OfflineView : ObroriaContentView<OfflineViewModel>
    {
        public OfflineView(OfflineViewModel viewModel)
        {
            InitializeComponent();

            // The view model is assigned before activation because every binding inside the
            // activation block reads it.
            ViewModel = viewModel;

            // Bindings made here are collected in the disposable and released together when the
            // view deactivates.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.RetryCommand, v => v.TryAgainButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ContactUsCommand, v => v.ContactUsButton)
                    .DisposeWith(disposable);

                ViewModel.IsErrorMessageVisibleObservable
                    .BindTo(this, v => v.ErrorContent.IsVisible)
                    .DisposeWith(disposable);
                // While loading is visible the error content ignores touches, so its buttons
                // cannot be pressed mid-load.
                ViewModel.IsLoadingVisibleObservable
                    .BindTo(this, v => v.ErrorContent.InputTransparent)
                    .DisposeWith(disposable);

                ViewModel.IsLoadingVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                ViewModel.IsLoadingVisibleObservable.Subscribe().DisposeWith(disposable);
                ViewModel.IsErrorMessageVisibleObservable.Subscribe().DisposeWith(disposable);
                ViewModel.MainLoadingSpinnerIsNotVisibleObservable.Subscribe().DisposeWith(disposable);
                ViewModel.IsLoadingVisibleObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}

#pragma warning restore RECS0165 // Asynchronous methods should return a Task instead of void
