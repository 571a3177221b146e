/*
 * Drives robot firmware updates and the firmware check during pairing as two reactive sagas that
 * react to store actions and dispatch loading, progress, failure and wizard-navigation actions
 * back to the same store. An update request sends the firmware to the robot, then polls the
 * robot's progress endpoint over the robot's own WiFi access point, and always stops the firmware
 * server and removes that access point from the phone afterwards. A firmware-info request reads
 * the robot's version through a nested retry and compares it with the newest version in state to
 * choose the next wizard screen.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using StructuredLogging;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui.Pairing;
using Obroria.Status;
using Obroria.Extensions;
using Obroria.Utils;
using Obroria.RobotCore.Wizard;

namespace Obroria.RobotCore.Firmware
{
    public class FirmwareSaga
    {
        private readonly IFirmwareService _firmwareService;
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IObroriaRobotApiClient _robotApi;
        private readonly IConnectivityService _wifiConnector;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly IDurableWizardService _durableWizardService;

        /// <summary>
        /// Rewritten on every GetFirmwareInfoFromRobot action from the PairingOTA feature flag for
        /// the current robot's base model number.
        /// </summary>
        private bool _isPairingOTAEnabled;

        public FirmwareSaga(
            IAppStoreForSagas appStoreForSagas,
            IFirmwareService firmwareService,
            IObroriaRobotApiClient robotApi,
            IConnectivityService wifiConnector,
            IFeatureStatusService featureStatusService,
            IDurableWizardService durableWizardService)
        {
            _appStoreForSagas = appStoreForSagas;
            _firmwareService = firmwareService;
            _robotApi = robotApi;
            _wifiConnector = wifiConnector;
            _featureStatusService = featureStatusService;
            _durableWizardService = durableWizardService;
        }

        /// <summary>
        /// Returns both sagas merged into one Unit stream, so a subscriber activates both handlers
        /// at once.
        /// </summary>
        public IObservable<Unit> Build()
        {
            // Handles each UpdateFirmwareRequest with the current state and the action; the
            // finally block pairs the LoadingStarted below with a LoadingComplete on every path,
            // including the early returns.
            var firmwareSaga = _appStoreForSagas.BuildSaga<UpdateFirmwareRequest>(async (state, action) =>
            {
                try
                {
                    // Dispatched before the cancellation check, so even a request already
                    // cancelled produces a LoadingStarted and LoadingComplete pair with nothing in
                    // between.
                    _appStoreForSagas.Dispatch(new LoadingStarted());

                    var cancellationToken = action.CancelToken;

                    if (cancellationToken.IsCancellationRequested)
                        return;

                    var timer = new System.Diagnostics.Stopwatch();
                    timer.Start();

                    bool response;
                    // SmartClean1 robots are sent the raw file bytes from state, while every other
                    // model is told about the firmware request together with the robot SSID.
                    if (action.ModelType == ModelType.SmartClean1)
                    {
                        var firmwareFile = state.FirmwareFile;
                        // A missing file or a zero-length byte array fails the update without
                        // contacting the robot.
                        if (firmwareFile == null || firmwareFile.FileData.Length == 0)
                        {
                            _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(false));
                            return;
                        }

                        // When the wizard's pairing type is FirmwareUpdate, false is passed as the
                        // third argument; in all other cases true.
                        var isOtaDuringOnboarding = _durableWizardService.PairingType == PairingType.FirmwareUpdate;
                        response = await _firmwareService.SendFirmwareToDurableAsync(firmwareFile.FileData, cancellationToken, !isOtaDuringOnboarding);
                    }
                    else
                    {
                        var firmwareRequest = state.FirmwareRequest;
                        // At least one of the Wifi, Main or MainUi parts must be set; a null
                        // request fails through the null-conditional checks.
                        if (firmwareRequest?.Wifi != null || firmwareRequest?.Main != null || firmwareRequest?.MainUi != null)
                        {
                            var robotSsid = _durableWizardService.DurableInfo.Ssid;
                            response = await _firmwareService.NotifyDurableOfFirmwareAsync(firmwareRequest, cancellationToken, robotSsid);
                        }
                        else
                        {
                            _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(false));
                            return;
                        }
                    }

                    timer.Stop();
                    // Integer division truncates, so 2999 ms is logged as 2 seconds.
                    StructuredLogger.Debug($"Took {timer.ElapsedMilliseconds / 1000} seconds to send firmware.");

                    // Only non-SmartClean1 robots have their progress polled; a successful
                    // SmartClean1 send dispatches nothing more here.
                    if (response && action.ModelType != ModelType.SmartClean1)
                    {
                        var robotSsid = _durableWizardService.DurableInfo.Ssid;
                        await UpdateFirmwareStatus(robotSsid, action.ModelType);
                    }
                    else if (!response)
                    {
                        // A failure caused by cancellation is not reported as a failed update,
                        // though the finally block still cleans up.
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(false));
                    }
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Failed to update firmware: {ex}");
                    _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(false));
                }
                finally
                {
                    _firmwareService.StopServer();
                    var robotSsid = _durableWizardService.DurableInfo.Ssid;
                    StructuredLogger.Warn($"Disconnecting from WiFi network {robotSsid}");
                    _wifiConnector.RemoveRobotAPfromPhone(robotSsid);
                    _appStoreForSagas.Dispatch(new LoadingComplete());
                }
            });

            // Watches every action, keeps only GetFirmwareInfoFromRobot, and runs the async
            // handler for each one without waiting for the previous run to finish.
            var firmwareInfoSaga = _appStoreForSagas.ObserveActions()
                .Where((tuple) => tuple.Item2 is GetFirmwareInfoFromRobot)
                .Do(async (tuple) =>
                {
                    try
                    {
                        var state = tuple.Item1;
                        var baseModelNumber = _durableWizardService.DurableInfo.ProductType.BaseModelNumber;
                        var pairingType = _durableWizardService.PairingType;
                        _isPairingOTAEnabled = _featureStatusService.GetStatus("PairingOTA", baseModelNumber);
                        // Only a normal pairing with PairingOTA enabled checks the version; any
                        // other combination moves the wizard on at once.
                        if (_isPairingOTAEnabled && (pairingType == PairingType.Pairing))
                        {
                            var retryAttempts = 0;

                            _appStoreForSagas.Dispatch(new LoadingStarted());
                            GetRobotInfoResponse response;
                            // Up to 5 rounds 1 second apart, each of which makes up to 10 API
                            // calls, so at most 50 calls before giving up.
                            while (true)
                            {
                                retryAttempts++;

                                response = await GetRobotInfo();
                                if (response != null || retryAttempts == 5)
                                {
                                    break;
                                }
                                await Task.Delay(1000);
                            }

                            // If every attempt failed, nothing but the LoadingComplete from the
                            // finally block is dispatched.
                            if (response != null)
                            {
                                _appStoreForSagas.Dispatch(new FirmwareInfoRetrieveFromRobotComplete(response));

                                // Any version other than the newest available one, older or not,
                                // leads to the update-needed screen.
                                if (response.FirmwareVersion.Equals(state.NewestFirmwareVersionAvailable))
                                {
                                    _appStoreForSagas.Dispatch(new Next());
                                }
                                else
                                {
                                    _appStoreForSagas.Dispatch(new ShowFirmwareUpdateNeededScreen());
                                }
                            }
                        }
                        else
                        {
                            _appStoreForSagas.Dispatch(new Next());
                        }
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Error($"Error Getting firmware: {ex}");
                    }
                    finally
                    {
                        // Runs on every path, including the branch that dispatches Next without
                        // ever sending LoadingStarted.
                        _appStoreForSagas.Dispatch(new LoadingComplete());
                    }

                }).ToUnit();

            var saga = Observable.Merge(firmwareSaga, firmwareInfoSaga);
            return saga.ToUnit();
        }

        /// <summary>
        /// Retries only on exceptions: the first call that returns, even with null, ends the loop,
        /// and ten exceptions in a row give null.
        /// </summary>
        private async Task<GetRobotInfoResponse> GetRobotInfo()
        {
            GetRobotInfoResponse response = null;
            for (var i = 0; i < 10; i++)
            {
                try
                {
                    response = await _robotApi.GetWifiInfo();
                }
                catch(Exception ex){
                    StructuredLogger.Error($"Error getting robot info: {ex}");
                    continue; 
                }
                break;
            }
            return response;
        }

        /// <summary>
        /// Each round first checks that the phone is still on the robot's network, waits 2 seconds,
        /// reads progress, and dispatches it as a percentage string such as "42%".
        /// </summary>
        private async Task UpdateFirmwareStatus(string robotSSID, ModelType modelType)
        {
            var progress = 0;
            var status = FirmwareDownloadStatus.Error;
            var useEngineeringEndpoint = false;
            var didConnect = false;
            var progressCount = 0;

            // Polling stops at 100 progress, any status other than Pending, an Error status or
            // an unsuccessful result, a lost connection, or an exception.
            while (progress < 100)
            {
                progressCount++;
                StructuredLogger.Debug($"Progress Count: {progressCount}");
                var response = new FirmwareUpdateProgressResponse();
                var reportedError = false;
                // A lost connection ends polling before the request; didConnect then stays false,
                // so the final step reports 100% rather than failure.
                didConnect = await _wifiConnector.DidAppConnectTo(robotSSID, true);

                try
                {
                    if (!didConnect)
                    {
                        break;
                    }

                    await Task.Delay(2000);

                    var result = await _robotApi.GetFirmwareUpdateProgress(useEngineeringEndpoint);
                    if (result != null && result.Result.IsSome && result.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        response = result.Result.Value;
                        reportedError = response.State == FirmwareDownloadStatus.Error;
                        StructuredLogger.Debug($"Progress: {response.Progress}");
                    }
                    else if (result != null && result.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // A NotFound reply flips between the normal and engineering endpoints for
                        // the next round, leaving the response at its freshly constructed values
                        // for this one.
                        useEngineeringEndpoint = !useEngineeringEndpoint;
                        StructuredLogger.Error($"Firmware status result was null or status code was NotFound");
                    }
                    else if (result == null || result.IsSuccess == false)
                    {
                        response.State = FirmwareDownloadStatus.Error;
                        reportedError = true;
                        StructuredLogger.Error($"There was an error with the firmware status: result was null or was not a success.");
                    }

                    StructuredLogger.Debug($"Firmware Progress response: {result}");
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Disconnected from Durable's AP: {ex}");
                    break;
                }

                progress = response.Progress;
                status = response.State;

                _appStoreForSagas.Dispatch(new UpdateProgress($"{progress}%"));

                // Pending keeps polling; Error continues only when it was not flagged as reported;
                // any other state ends the loop.
                if (reportedError
                    || (status != FirmwareDownloadStatus.Pending
                    && status != FirmwareDownloadStatus.Error))
                {
                    StructuredLogger.Trace($"Reported Status of Firmware: {status}");
                    break;
                }
            }


            // A failure is reported only for an Error status while still connected; disconnection,
            // an exception, or any non-Error final state dispatches 100%.
            if (status == FirmwareDownloadStatus.Error && didConnect)
            {
                StructuredLogger.Error($"Status error returned while connected to durable: {FirmwareDownloadStatus.Error}");
                _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(false));
            }
            else
            {
                StructuredLogger.Trace($"Disconnected from durable's AP and no error was reported.");
                _appStoreForSagas.Dispatch(new UpdateProgress($"100%"));
            }
        }
    }
}
