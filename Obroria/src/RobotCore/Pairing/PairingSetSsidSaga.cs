/*
 * Listens for PairingSetSsidRequested actions and forwards the chosen network's SSID, password,
 * security type and channel to the robot as a SetSsidRequest, allowing ten seconds for the call.
 * Errors are logged, and no action is dispatched after either success or failure.
 */
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.Pairing;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Obroria.RobotCore.Pairing
{
    public class PairingSetSsidSaga
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IObroriaRobotApiClient _robotApiClient;

        public PairingSetSsidSaga(IObroriaRobotApiClient robotApiClient, IAppStoreForSagas appStoreForSagas)
        {
            _appStoreForSagas = appStoreForSagas;
            _robotApiClient = robotApiClient;
        }

        public IObservable<Unit> Build()
        {
            var saga = SagaHelpers.BuildSaga<PairingSetSsidRequested>(
                _appStoreForSagas,
                async action =>
                {
                    try
                    {
                        // Unlike the request built in FinalizePairingSaga, this one sets no Token,
                        // and the channel is converted to a string.
                        var request = new SetSsidRequest
                        {
                            Channel = action.Channel.ToString(),
                            Password = action.Password,
                            Ssid = action.Ssid,
                            Security = action.Security
                        };
                        // The response is not read, so only an exception changes the outcome, and
                        // that is only logged.
                        var response = await _robotApiClient.SetSsid(request, TimeSpan.FromSeconds(10));
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Error($"An error occured in the PairingSetSsidSaga: {ex}");
                    }
                }
            );

            return saga;
        }
    }
}
