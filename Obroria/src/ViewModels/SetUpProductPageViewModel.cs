/*
 * Backs the product set-up page by passing through the store's loading-spinner state and exposing
 * two commands: one starts pairing through the wizard service, the other skips pairing through
 * store actions.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.SetUpProductPage;
using static Obroria.Redux.Projections;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Pairing;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class SetUpProductPageViewModel : ReactiveObject
    {
        #region Properties

        /// <summary>
        /// The button-enabled flags change only when set from outside; the constructor leaves both
        /// false.
        /// </summary>
        private bool _getStartedButtonEnabled;
        public bool GetStartedButtonEnabled
        {
            get => _getStartedButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _getStartedButtonEnabled, value);
        }

        private bool _skipPairingButtonEnabled;
        public bool SkipPairingButtonEnabled
        {
            get => _skipPairingButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _skipPairingButtonEnabled, value);
        }
        
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        
        #endregion

        #region Commands
        
        public ReactiveCommand<Unit, Unit> GetStartedWithPairingCommand;
        public ReactiveCommand<Unit, Unit> SkipPairingCommand;
        
        #endregion

        #region Constructors

        public SetUpProductPageViewModel(
            IAppStore store,
            IPermissionService permissionService,
            IDurableWizardService durableWizardService)
        {
            // Taken straight from the store projection, with nothing combined locally.
            LoadingSpinnerIsVisibleObservable = store.Observe(LoadingSpinnerVisible);

            // Pairing hands off straight to the wizard service without touching the loading state. The
            // flow keeps the type it began with (a new product, a Wi-Fi change or a firmware update).
            GetStartedWithPairingCommand = ReactiveCommand.Create(() => { durableWizardService.GetProductDetails(durableWizardService.PairingType); });
            // LoadingStarted is dispatched before SkipPairingSelected, so the loading state is
            // already set when the skip action is handled; this command does not dispatch
            // LoadingComplete.
            SkipPairingCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new LoadingStarted());
                store.Dispatch(new SkipPairingSelected());
            });
        }

        #endregion
    }
}
