/*
 * Exposes a close command for the debug-log-uploaded modal that dispatches a close action to the
 * store.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.DebugLogUploadedPage;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class DebugLogUploadedViewModel : ReactiveObject, IActivatableViewModel
    {
        public ReactiveCommand<Unit, Unit> CloseCommand;

        ViewModelActivator IActivatableViewModel.Activator => _activator;
        readonly ViewModelActivator _activator = new ViewModelActivator();

        public DebugLogUploadedViewModel(IAppStore store)
        {
            // The command is created on each activation and disposed on deactivation, so
            // CloseCommand is null until the view first activates.
            this.WhenActivated(disposable =>
            {
                CloseCommand = ReactiveCommand.Create(() =>
                {
                    store.Dispatch(new CloseModalSelected());
                }).DisposeWith(disposable);
            });
        }
    }
}
