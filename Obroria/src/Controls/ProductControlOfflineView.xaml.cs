/*
 * Offline view that receives its view model in the constructor. On each activation it wires the
 * retry button to RetryCommand, binds the error title text, subscribes to the loading observable
 * and logs a trace on teardown. Every one of these is attached to the activation disposable, so
 * all are released when the view deactivates.
 */
using System;
using System.Reactive.Disposables;
using Obroria.RobotCore;
using Obroria.Theme;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using StructuredLogging;
using static StructuredLogging.StructuredLog;

namespace Obroria.Controls
{
    public partial class ProductControlOfflineView : ObroriaContentView<ProductControlOfflineViewModel>
    {
        public ProductControlOfflineView(ProductControlOfflineViewModel viewModel)
        {
            InitializeComponent();

            // Assigned before activation because every binding in the WhenActivated block reads
            // ViewModel.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                Disposable.Create(() => StructuredLogger.Trace($"Disposing of product control offline view", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown)).DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.RetryCommand, v => v.TryAgainButton)
                    .DisposeWith(disposable);

                // Subscribing with no handlers runs whatever the observable does while the view is
                // active and ignores the values it emits.
                ViewModel.IsLoadingVisibleObservable
                    .Subscribe()
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ErrorTitle, v => v.ErrorTitle.Text)
                    .DisposeWith(disposable);
            });
        }
    }
}
