/*
 * Offers three commands for the skip-setup screen, and each one dispatches its own action to the
 * app store. The connect command then also asks the wizard service for product details with the
 * Pairing type. All three are built inside WhenActivated, so they stay null until the first
 * activation and are disposed with the activation scope, then rebuilt on the next activation.
 */
using System;
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.SkipSetupPage;
using Obroria.RobotCore.Wizard;
using ReactiveUI;

namespace Obroria.Ui.Pairing
{
    public class SkipSetupViewModel : ReactiveObject, IActivatableViewModel
    {
        ViewModelActivator IActivatableViewModel.Activator => _activator;
        private readonly ViewModelActivator _activator = new ViewModelActivator();
        /// <summary>
        /// These are plain fields that are assigned without change notification, so a binding that
        /// reads them before activation sees null.
        /// </summary>
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ConnectAProductCommand;
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> RegisterAProductCommand;
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> YesImSureCommand;

        public SkipSetupViewModel(
            IAppStore appStore,
            IDurableWizardService durableWizardService
        )
        {
            (this).WhenActivated(disposable =>
            {
                ConnectAProductCommand = ReactiveCommand.Create(() =>
                {
                    // The store gets the selection action before the wizard service is called.
                    appStore.Dispatch(new ConnectAProductSelected());
                    durableWizardService.GetProductDetails(PairingType.Pairing);
                }).DisposeWith(disposable);
                RegisterAProductCommand = ReactiveCommand.Create(() =>
                {
                    appStore.Dispatch(new RegisterAProductSelected());
                }).DisposeWith(disposable);
                YesImSureCommand = ReactiveCommand.Create(() =>
                {
                    appStore.Dispatch(new YesImSureSelected());
                }).DisposeWith(disposable);
            });
        }
    }
}
