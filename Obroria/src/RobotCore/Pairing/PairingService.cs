/*
 * Completes robot pairing and checks whether the phone is still on the robot's Wi-Fi.
 * FinishPairing takes one of three paths. While the phone is still on the robot's access point, it
 * sends the home network to the robot, disconnects, and polls the platform up to 21 times. If the
 * phone is already on another network, it polls once. With no network at all, it fails at once.
 * Polling reads the thing's pairing sessions and stops on a match, on a reported session error, or
 * when retries run out. Any exception becomes a failed FinishPairingResponse instead of
 * propagating.
 */
using Obroria.Essentials.Permissions.Location;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Wizard;
using Obroria.Utils;
using StructuredLogging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Obroria.RobotCore.Pairing
{
    public class PairingService : IPairingService
    {
        private readonly IObroriaRobotApiClient _robotApiClient;
        private readonly IObroriaApiClient _obroriaApi;
        private readonly IConnectivityService _connectivityService;
        private readonly ILocationPermissionService _locationPermissionService;
        private readonly IDurableWizardService _durableWizardService;

        public PairingService(IObroriaRobotApiClient robotApiClient, IObroriaApiClient obroriaApi,
            IConnectivityService connectivityService,
            ILocationPermissionService locationPermissionService,
            IDurableWizardService durableWizardService)
        {
            _robotApiClient = robotApiClient;
            _obroriaApi = obroriaApi;
            _connectivityService = connectivityService;
            _locationPermissionService = locationPermissionService;
            _durableWizardService = durableWizardService;
        }

        public async Task<FinishPairingResponse> FinishPairing(SetSsidRequest networkInfo, 
            string userId, string thingName, CancellationToken cancellationToken, string robotSsid, string robotToken,
            int pairingCompletePollingDelayMs = 3000)
        {
            // Starts as a failure, so every early return reports IsSuccessful false with no
            // Exception.
            var response = new FinishPairingResponse { IsSuccessful = false };
            try
            {
                var didConnect = await _connectivityService.DidAppConnectTo(robotSsid);
                if (didConnect)
                {
                    StructuredLogger.Debug($"Currently connected to robotSsid: {robotSsid}");
                    
                    // Cancellation is checked between steps and returns the failed response
                    // quietly instead of throwing.
                    if (cancellationToken.IsCancellationRequested) return response;

                    await _robotApiClient.SetSsid(networkInfo, TimeSpan.FromSeconds(10));

                    if (cancellationToken.IsCancellationRequested) return response;

                    // The phone leaves the robot's network before the platform is polled.
                    await _connectivityService.DisconnectFromWifi(robotSsid, cancellationToken);

                    // Twenty retries means 21 polls. With the default 3000 ms delay, at least 63
                    // seconds pass before NoSuchThingForUserException.
                    await ValidatePlatformPairing(thingName, cancellationToken, 20, robotToken,
                        pairingCompletePollingDelayMs);
                    response.IsSuccessful = true;
                }
                else if (_connectivityService.IsNetworkConnected())
                {
                    StructuredLogger.Debug($"Already disconnected from robotSsid: {robotSsid}");

                    // With zero retries the platform is queried once; if nothing matches, the call
                    // waits one delay and then throws.
                    await ValidatePlatformPairing(thingName, cancellationToken, 0, robotToken,
                        pairingCompletePollingDelayMs);
                    response.IsSuccessful = true;

                }
                else
                {
                    // Neither on the robot's network nor on any other network: fail without an
                    // exception.
                    return response;
                }
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Exception while finalizing pairing: {ex}");
                response.IsSuccessful = false;
                // Keeps an exception already recorded on the response, otherwise records the one
                // just caught.
                response.Exception = response.Exception ?? ex;
            }

            return response;
        }
        
        /// <summary>
        /// Returns normally only on a clean matching session and throws in every other outcome, so
        /// FinishPairing marks success only when this returns.
        /// </summary>
        private async Task ValidatePlatformPairing(string thingName, CancellationToken cancellationToken, int numRetries,
            string pairingToken, int pollingDelayMs)
        {
            if (string.IsNullOrEmpty(pairingToken) || string.IsNullOrEmpty(thingName))
            {
                throw new MissingPairingParametersException();
            }

            var retryCount = 0;
            while (retryCount <= numRetries)
            {
                // Sits outside the try, so the OperationCanceledException escapes the loop instead
                // of being logged and retried.
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    var pairingSessions = await _obroriaApi.GetPairingSessionsForThing(thingName, pairingToken, cancellationToken);
                    if (pairingSessions != null)
                    {
                        // SingleOrDefault throws if two sessions share the thing name; the catch
                        // below treats that like a miss, so the loop retries.
                        var pairingSession = pairingSessions.Where(session => session.ThingName == thingName).SingleOrDefault();
                        if (pairingSession != null)
                        {
                            // A session counts as failed only when both ErroredAt and ErrorMessage
                            // are set; a session with just one of them is accepted.
                            if (!string.IsNullOrEmpty(pairingSession.ErroredAt) && !string.IsNullOrEmpty(pairingSession.ErrorMessage))
                            {
                                StructuredLogger.Error($"Pairing session platform error at {pairingSession.ErroredAt}: {pairingSession.ErrorMessage}");
                                throw new PairingSessionErrorException();
                            }
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Session errors are final and rethrown; any other error, such as a failed
                    // request, is logged and retried.
                    if (ex is PairingSessionErrorException) {
                        throw;
                    }
                    StructuredLogger.Error($"Error validating platform pairing: {ex}");
                }

                StructuredLogger.Trace("Durable thingName hasn't been found among completed pairing sessions yet, going to retry");
                retryCount++;
                // The delay also runs after the last failed attempt, just before the throw below.
                await Task.Delay(pollingDelayMs);
            }

            throw new NoSuchThingForUserException();
        }

        /// <summary>
        /// Returns false and awaits lostConnectionTask only when location services and permission
        /// are both available and the phone is not on the durable SSID. Without location access, it
        /// returns true without checking the SSID.
        /// </summary>
        public async Task<bool> CheckDurableConnectionAsync(Func<Task> lostConnectionTask)
        {
            // Check Location services (GPS) enabled along with Location permission before checking the connected Wifi SSID
            PermissionStatus locationPermissionStatus = await _locationPermissionService.CheckLocationWhenInUseStatus();
            var isGpsEnabled = _connectivityService.IsLocationProviderEnabled() && (locationPermissionStatus == PermissionStatus.Granted);
           
            if (isGpsEnabled && !_connectivityService.IsConnectedToSsid(_durableWizardService.DurableInfo.Ssid))
            {
                await lostConnectionTask();
                return false;
            }
            return true;
        }
    }
}
