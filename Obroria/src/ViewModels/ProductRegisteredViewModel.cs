/*
 * Offers the two end-of-registration choices as commands that dispatch AddAnotherProductSelected
 * or DoneSelected to the store.
 */
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.RegisterProductPage;

namespace Obroria.ViewModels
{
    public class ProductRegisteredViewModel : ReactiveObject, IActivatableViewModel
    {
        public ReactiveCommand<Unit, Unit> AddAnotherProduct;
        public ReactiveCommand<Unit, Unit> Done;        

        /// <summary>
        /// Implemented explicitly, so the activator is reachable only through
        /// IActivatableViewModel.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        readonly ViewModelActivator _activator = new ViewModelActivator();

        public ProductRegisteredViewModel(IAppStore store)
        {
            // Both commands are created on each activation and disposed on deactivation, so they
            // are null until the view first activates.
            this.WhenActivated(disposable =>
            {
                AddAnotherProduct = ReactiveCommand.Create(() => { store.Dispatch(new AddAnotherProductSelected()); }).DisposeWith(disposable);
                Done = ReactiveCommand.Create(() => { store.Dispatch(new DoneSelected()); }).DisposeWith(disposable);
            });
        }
    }
}
