/*
 * Handles the FinalizePairing action. It sends the chosen home Wi-Fi settings to the robot through
 * the pairing service and waits for the platform to confirm the pairing. On success it sets the
 * robot's timezone, refreshes things and products, and advances the wizard. On failure it
 * dispatches ProductFailedToConnectToCloud or FinalizingFailed depending on the exception, while
 * cancellation is only logged. LoadingComplete is dispatched in every case, and all inputs come
 * from the store state and the durable wizard info.
 */
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.FinalizePairing;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.Wizard;
using Obroria.Utils;
using StructuredLogging;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Pairing
{
    public class FinalizePairingSaga
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IPairingService _pairingService;
        private readonly ICredentialsService _credentialsService;
        private readonly ITimezoneService _timezoneService;
        private readonly IThingsService _thingsService;
        private readonly IProductService _productService;
        private readonly IDurableWizardService _durableWizardService;

        public FinalizePairingSaga(
            IAppStoreForSagas appStoreForSagas,
            IPairingService pairingService,
            ICredentialsService credentialsService,
            ITimezoneService timezoneService,
            IThingsService thingsService,
            IProductService productService,
            IDurableWizardService durableWizardService)
        {
            _appStoreForSagas = appStoreForSagas;
            _pairingService = pairingService;
            _credentialsService = credentialsService;
            _timezoneService = timezoneService;
            _thingsService = thingsService;
            _productService = productService;
            _durableWizardService = durableWizardService;
        }

        public IObservable<Unit> Build()
        {
            return SagaHelpers.BuildSaga<FinalizePairing>(_appStoreForSagas, Callback);
        }

        public async Task Callback(VeldeNex.State state, FinalizePairing action)
        {
            try
            {
                // The robot token goes both into this request and, separately, to FinishPairing,
                // which uses the separate copy to look up pairing sessions on the platform.
                var setSsidRequest = new Api.Client.Models.SetSsidRequest
                {
                   Channel = state.SelectedWifiChannel.ToString(),
                    Password = state.SelectedWifiPassword,
                    Ssid = state.SelectedWifiSsid,
                    Security = state.SelectedWifiSecurityType,
                    Token = state.TokenForRobot
                };

               // Captured once so the same token governs the service call and the later check that
               // decides whether a failure is reported.
               var cancellationToken = state.FinalizingCancellationTokenSource.Token;
               
               // The robot's own access-point SSID comes from the durable wizard info, not from
               // the state, and decides which of FinishPairing's paths runs.
               var response = await _pairingService.FinishPairing(setSsidRequest,
                    _credentialsService.GetUserId().Value, state.ThingNameForRobot, cancellationToken,
                    _durableWizardService.DurableInfo.Ssid, state.TokenForRobot);

                if (response.IsSuccessful)
                {
                    var phoneTimezone = _timezoneService.GetTimezoneOfPhone();
                    // A missing phone timezone or a failed update is only logged; pairing still
                    // counts as successful and continues.
                    if (string.IsNullOrEmpty(phoneTimezone))
                    {
                        StructuredLogger.Error($"Not able to retrieve phoneTimezone = {phoneTimezone}. Not able to set time zone to Robot");
                    }
                    else if (await _thingsService.UpdateTimeZone(state.ThingNameForRobot, phoneTimezone))
                    {
                        StructuredLogger.Debug($"Set timezone of {state.ThingNameForRobot} to: {phoneTimezone}");
                    }
                    else
                    {
                        StructuredLogger.Error($"Failed to set timezone of {state.ThingNameForRobot} to: {phoneTimezone}");
                    }

                    _appStoreForSagas.Dispatch(new PairingSendTokenComplete());
                    
                    // These awaits run in order, and Next is dispatched only after all three
                    // finish; an exception here lands in the general catch and dispatches
                    // FinalizingFailed after PairingSendTokenComplete has already gone out.
                    await _thingsService.AddThingToDeviceCache(state.ThingNameForRobot);
                    await _thingsService.SyncThingsAndSubscribe();
                    await _productService.GetProductDetails(true);
                    _appStoreForSagas.Dispatch(new Next());
                }
                else if (!cancellationToken.IsCancellationRequested)
                {
                    // Reached only when the service reports failure and the token was not
                    // cancelled; a cancelled run dispatches no failure action at all.
                    var exception = response.Exception;

                    // Platform-side outcomes (thing never found, missing token or name, session
                    // error) map to ProductFailedToConnectToCloud. Any other exception, including
                    // a null one from a no-network result, maps to FinalizingFailed.
                    switch (exception)
                    {
                        case NoSuchThingForUserException _:
                        case MissingPairingParametersException _:
                        case PairingSessionErrorException _:
                            _appStoreForSagas.Dispatch(new ProductFailedToConnectToCloud());
                            break;
                        default:
                            _appStoreForSagas.Dispatch(new FinalizingFailed());
                            break;
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation that escapes as an exception is only logged, with no failure action
                // dispatched.
                StructuredLogger.Warn($"Finalizing pairing was canceled. {ex}");
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"Error encountered while finalizing pairing. {ex}");
                _appStoreForSagas.Dispatch(new FinalizingFailed());
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so the loading state always
                // ends.
                _appStoreForSagas.Dispatch(new LoadingComplete());
            }
        }
    }
}
