/*
 * Listens for PairingSetTokenRequest actions and sends each action's token to the robot over the
 * robot API client. It dispatches PairingSendTokenComplete once the send returns without throwing.
 * Exceptions are caught and logged inside the handler, so they do not propagate out of it. The
 * general API client and credentials service are injected and stored alongside the robot client.
 */
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.Pairing;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Auth;
using StructuredLogging;
using System;
using System.Reactive;

namespace Obroria.RobotCore.Pairing
{
    public class PairingSendTokenSaga
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IObroriaRobotApiClient _robotApiClient;
        private readonly IObroriaApiClient _apiClient;
        private readonly ICredentialsService _credentials;

        public PairingSendTokenSaga(IObroriaRobotApiClient robotApiClient, 
                                    IAppStoreForSagas appStoreForSagas,
                                    ICredentialsService credentials,
                                    IObroriaApiClient apiClient)
        {
            _appStoreForSagas = appStoreForSagas;
            _robotApiClient = robotApiClient;
            _credentials = credentials;
            _apiClient = apiClient;
        }

        public IObservable<Unit> Build()
        {
            var saga = SagaHelpers.BuildSaga<PairingSetTokenRequest>(
                _appStoreForSagas,
                async action =>
                {
                    try
                    {
                        // If the send throws, the error is logged and PairingSendTokenComplete, which
                        // clears the token, is not dispatched.
                        var response = await _robotApiClient.SendTokenToRobot(action.Token);
                        // The response is never inspected, so any reply that does not throw counts
                        // as success.
                        _appStoreForSagas.Dispatch(new PairingSendTokenComplete());
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Error($"Sending the token to the robot failed: {ex}");
                    }
                }
            );

            return saga;
        }
    }
}
