/*
 * Runs the Wi-Fi password step of provisioning. It watches the store for the selected network and
 * shows a check-password warning when the durable wizard service has a home-network error logged
 * for that SSID. The Next command first checks the durable connection. If the password is
 * non-empty, it records analytics and dispatches the entered credentials, a wizard Next and then
 * FinalizePairing. If the durable connection is lost, a modal is shown and the pairing state is
 * reset to position 0.
 */
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.FinalizePairing;
using Obroria.Redux.Actions.HomeWifiConnection;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Modals;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;


namespace Obroria.Ui.Provisioning
{
    public class WifiPasswordPageViewModel : ReactiveObject
    {
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IDurableWizardService _durableWizardService;
        private readonly IModalPresenter _modalPresenter;
        private readonly IPairingService _pairingService;
        /// <summary>
        /// Stays false until Next is first pressed, so an empty field is not flagged while the user
        /// is still typing. After that it is never reset to false.
        /// </summary>
        private bool _startCheckingValidation;
        /// <summary>
        /// Filled only by the Do side effect on SelectedNetworkObservable, so it stays null until
        /// that observable has a subscriber. NextCommand reads it when it dispatches.
        /// </summary>
        private Ssid _selectedNetwork;
        public IObservable<Ssid> SelectedNetworkObservable { get; }
        public IObservable<string> SelectedSsidObservable;
        public ReactiveCommand<Unit, Unit> NextCommand;
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        private bool _showCheckPasswordWarning = false;

        public WifiPasswordPageViewModel(IAppStore store, IAnalyticsService analyticsService,
            IDurableWizardService durableWizardService, IModalPresenter modalPresenter, IPairingService pairingService,
            IXamarinFormsDevice xamarinFormsDevice)
        {
            _store = store;
            _analyticsService = analyticsService;
            _durableWizardService = durableWizardService;
            _modalPresenter = modalPresenter;
            _pairingService = pairingService;
            SelectedNetworkObservable = store.Observe(Projections.SelectedWifiNetwork).Do(data => _selectedNetwork = data);
            // On each SSID emission the warning is cleared first and then re-shown only if the
            // logged error SSID matches. The password error is hidden at the same time, so the two
            // messages never show together.
            SelectedSsidObservable = SelectedNetworkObservable.Select(data => data.SsidName).Do(ssid =>
            {
                ShowCheckPasswordWarning = false;
                if (_durableWizardService.GetHomeNetworkErrorSsid() == ssid)
                {
                    StructuredLogger.Debug($"Connection error log exists for ssid: {ssid}");
                    ShowCheckPasswordWarning = true;
                    ShowPasswordError = false;
                }
            });
            NextCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var durableConnected = await _pairingService.CheckDurableConnectionAsync(DisplayLostConnectionToDurableModal);//Need to check even if we are using the password error to correct username.  The user might have a different password for the new network they must enter
                if (durableConnected)
                {
                    _startCheckingValidation = true;
                    // With an empty password, ValidPassword is false and the flag is now true, so
                    // the error is shown. The ShowPasswordError setter then also hides the
                    // check-password warning.
                    ShowPasswordError = !ValidPassword && _startCheckingValidation;
                    if (ValidPassword)
                    {
                        _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiPasswordPage, AnalyticsConstants.Pairing.WifiPasswordPageNext, AnalyticsConstants.Pairing.NetworkType, _selectedNetwork.Security);
                        _store.Dispatch(new PasswordEntered(_selectedNetwork.SsidName, Password, _selectedNetwork.Security, _selectedNetwork.Channel));
                        _store.Dispatch(new Next());
                        // FinalizePairing is queued to the main thread instead of being dispatched
                        // inline, so it runs after PasswordEntered and Next have been dispatched
                        // here.
                        xamarinFormsDevice.BeginInvokeOnMainThread(() => _store.Dispatch(new FinalizePairing()));
                    }
                }
            });
            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new PasswordPageCloseModal());
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiPasswordPage, AnalyticsConstants.Pairing.ClosePasswordPage);
            });
        }

        private async Task DisplayLostConnectionToDurableModal()
        {
            // The only option is "try again" and the X is hidden, so awaiting the modal waits for
            // that single choice.
            var options = new ModalOptions
            {
                ModalIcon = "illustration_lostConnection",
                TitleToken = "durable_connection_lost_error_title",
                BodyToken = "durable_connection_lost_error_body",
                ShowXToClose = false,
                OptionsTokens = new[] { "device_connection_error_tryagain" }
            };

            await _modalPresenter.PresentMultiOptionModal(options);

           // The reset runs only after the modal is dismissed. It closes the password modal,
           // cancels finalizing and moves to position 0.
           _store.Dispatch(new PasswordPageCloseModal());
            _store.Dispatch(new CancelFinalizing());
            _store.Dispatch(new SetPosition(0));
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage,  AnalyticsConstants.Pairing.FinalizingCancelled);
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DurableConnectionLostErrorAlertTryAgain, AnalyticsConstants.Pairing.DurableConnectionLostErrorAlertTryAgain);
        }

        private string _password;

        public string Password
        {
            get => _password;
            set
            {
                // Validity is only non-null and non-empty, so a whitespace password counts as
                // valid. It is computed from the incoming value before the field changes, so the
                // error state matches the new text.
                ValidPassword = !string.IsNullOrEmpty(value);
                ShowPasswordError = !ValidPassword && _startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _password, value);
            }
        }

        private bool _showPasswordError;

        public bool ShowPasswordError
        {
            get => _showPasswordError;
            set
            {
                // Setting true hides the check-password warning. Setting false does not bring it
                // back; only a new SSID emission can re-show it.
                if(value)
                {
                    ShowCheckPasswordWarning = false;
                }
                this.RaiseAndSetIfChanged(ref _showPasswordError, value);
            }
        }

        private bool _validPassword;

        public bool ValidPassword
        {
            get => _validPassword;
            set => this.RaiseAndSetIfChanged(ref _validPassword, value);
        }

        public bool ShowCheckPasswordWarning
        {
            get => _showCheckPasswordWarning;
            set => this.RaiseAndSetIfChanged(ref _showCheckPasswordWarning, value);
        }
    }
}
