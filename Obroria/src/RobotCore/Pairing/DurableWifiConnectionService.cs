/*
 * Connects the phone to a robot's own Wi-Fi access point during pairing or a firmware update, and
 * reports the outcome through store actions and analytics. ConnectToDurablesWifi runs the steps in
 * order: get a cloud token if needed, save the connection info, optionally download and verify
 * firmware, join the robot's network, read its pairing log, then read device and Wi-Fi info. A
 * previous result can be passed back in so a retry reuses the token, thing name and downloaded
 * firmware. The cancellation source kept in a field is shared with IsConnectionInProgress and
 * CancelConnection, and it is cleared when the attempt ends. Most failures are caught and
 * dispatched as WifiConnectionFailed, and the returned status stays ErrorHandled.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Encryption;
using Obroria.FileSystem;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Firmware;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Pairing;
using Obroria.Ui.Pairing.DeviceConnection;
using Obroria.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StructuredLogging;
using Obroria.Status;

namespace Obroria.RobotCore.Pairing
{
    public class DurableWifiConnectionService : IDurableWifiConnectionService
    {
        private readonly IConnectivityService _wifiConnector;
        private readonly IDownloadService _downloadService;
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IObroriaApiClient _apiClient;
        private readonly IFirmwareService _firmwareService;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly ICryptoService _cryptoService;
        private readonly IFileSystemService _fileSystemService;
        private readonly IFileChecksumValidator _fileChecksumValidator;
        private readonly IObroriaRobotApiClient _robotApi;
        private readonly IPairingLogService _pairingLogService;
        private readonly IDurableWizardService _durableWizardService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Created at the start of ConnectToDurablesWifi and set back to null in its finally block,
        /// so a non-null value means an attempt is running and gives CancelConnection something to
        /// signal.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        
        public DurableWifiConnectionService(
            IConnectivityService wifiConnector,
            IDownloadService downloadService,
            IAppStoreForSagas appStoreForSagas,
            IObroriaApiClient apiClient,
            IFirmwareService firmwareService,
            IFeatureStatusService featureStatusService,
            ICryptoService cryptoService,
            IFileSystemService fileSystemService,
            IFileChecksumValidator fileChecksumValidator,
            IObroriaRobotApiClient obroriaRobotApi,
            IPairingLogService pairingLogService,
            IDurableWizardService durableWizardService,
            IAnalyticsService analyticsService)
        {
            _wifiConnector = wifiConnector;
            _downloadService = downloadService;
            _appStoreForSagas = appStoreForSagas;
            _apiClient = apiClient;
            _firmwareService = firmwareService;
            _featureStatusService = featureStatusService;
            _cryptoService = cryptoService;
            _fileSystemService = fileSystemService;
            _fileChecksumValidator = fileChecksumValidator;
            _robotApi = obroriaRobotApi;
            _pairingLogService = pairingLogService;
            _durableWizardService = durableWizardService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// No exception escapes this method: every failure is logged, usually dispatched, and
        /// returned with status ErrorHandled. Only a whitelist rejection returns NotWhitelisted,
        /// and only a full run returns Success with the token, thing name and firmware flag filled
        /// in.
        /// </summary>
        public async Task<DurableWifiConnectionResult> ConnectToDurablesWifi(DurableWifiConnectionInfo durableInfo, PairingType pairingType, DurableWifiConnectionResult previousConnectionResult = null)
        {
            DurableWifiConnectionResult result;

            result = new DurableWifiConnectionResult();
            // This is the default result, so any path that ends in a catch block returns
            // ErrorHandled without further changes.
            result.status = Status.ErrorHandled;

            cancellationTokenSource = new CancellationTokenSource();
            var ct = cancellationTokenSource.Token;
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.PairingStarted, "Pairing Started");

            var thingName = previousConnectionResult?.thingName;
            var token = previousConnectionResult?.token;
            // With no previous result, all three reused values are empty and firmwareDownloaded is
            // false, so the attempt starts from scratch.
            var firmwareDownloaded = previousConnectionResult?.firmwareDownloadSuccess ?? false;

            try
            {
                ct.ThrowIfCancellationRequested();

                // This only runs when a previous attempt got all the way through the token and the
                // firmware download. Leaving the robot's SSID first means the connect below starts
                // from a fresh association.
                if (!string.IsNullOrEmpty(thingName) && !string.IsNullOrEmpty(token) && firmwareDownloaded)
                {
                    await _wifiConnector.DisconnectFromWifi(durableInfo.Ssid, ct);
                }

                // A firmware update never asks for a token. For pairing, a new token is requested
                // when either reused value is missing, even if the other one is present.
                if (pairingType != PairingType.FirmwareUpdate && (string.IsNullOrEmpty(thingName) || string.IsNullOrEmpty(token)))
                {
                    string macAddress;
                    try
                    {
                        // The MAC address comes from the part after the first underscore, split
                        // into pairs. For example, SSID "Bot_A1B2C3D4E5F6" gives
                        // "A1:B2:C3:D4:E5:F6". A part shorter than 12 characters is not matched
                        // and passes through unchanged. A missing underscore or a null SSID
                        // throws, and that is reported as InvalidSsidException.
                        macAddress = Regex.Replace(durableInfo.Ssid.Split('_')[1], "(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})", "$1:$2:$3:$4:$5:$6");
                    }
                    catch (Exception)
                    {
                        throw new InvalidSsidException();
                    }

                    var getTokenForRobotRequest = new GetTokenForRobotRequest
                    {
                        MacAddress = macAddress,
                        SerialNumber = durableInfo.SerialNumber,
                        SKU = durableInfo.ModelNumber
                    };

                    var getTokenForRobotResponse = await _apiClient.GetTokenForRobot(getTokenForRobotRequest, ct);

                    // When the response carries no result, or carries one with no ErrorCode, the
                    // token fetch is treated as a plain failure. When an ErrorCode is present, the
                    // robot is treated as not whitelisted, and the method returns early without
                    // dispatching a failure.
                    if (!getTokenForRobotResponse.IsSuccess || !getTokenForRobotResponse.Result.IsSome)
                    {
                        if (!getTokenForRobotResponse.Result.IsSome || getTokenForRobotResponse.Result.Value.Data?.ErrorCode == null)
                        {
                            throw new FailedToGetRobotToken();
                        }

                        result.status = Status.NotWhitelisted;
                        _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.NotWhitelisted, "Durable not whitelisted");
                        return result;
                    }

                    thingName = getTokenForRobotResponse.Result.Value.ThingName;
                    token = getTokenForRobotResponse.Result.Value.Token;
                    var currentUnixTime = DateUtils.GetUnixTimeSeconds();

                    // The Unix time in seconds is stored with the token, so the store knows when
                    // the token was issued.
                    _appStoreForSagas.Dispatch(new PairingGetTokenComplete(token, thingName, currentUnixTime));
                }

                // For a firmware update with no previous result, thingName is still null at this
                // point.
                await _durableWizardService.SaveDurableConnectionInfo(thingName, durableInfo);


                // The OTA feature flag is looked up by the product's base model number, not by the
                // full model number.
                var IsOtaEnabled = _featureStatusService.GetStatus("PairingOTA", durableInfo.ProductType.BaseModelNumber);
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.OTAStart, "Durable OTA start");

                if (firmwareDownloaded && IsOtaEnabled) StructuredLogger.Debug("Firmware already downloaded, skipping download");

                // && binds tighter than ||, so this reads as (not yet downloaded and OTA enabled)
                // or firmware update. A firmware update therefore downloads again even when a
                // previous attempt already has the firmware.
                if (!firmwareDownloaded && IsOtaEnabled || pairingType == PairingType.FirmwareUpdate)
                {
                    StructuredLogger.Debug("Downloading firmware");
                    firmwareDownloaded = await GetFirmwareFileAsync(durableInfo, ct);
                    // False means the manifest or file produced no usable payload. Wrapping it
                    // here sends it to the FirmwareRetrievalFailed branch instead of the generic
                    // catch.
                    if (!firmwareDownloaded)
                        throw new FailedToRetrieveFirmwareException(new Exception("Firmware Request is invalid."));
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.FirmwareError, "Durable firmware error");
                }

                // A failed join throws a plain Exception, which the generic catch reports with
                // reason Unknown.
                var connected = await _wifiConnector.ConnectToWifi(durableInfo.Ssid, durableInfo.WifiPassword, ct);
                if (!connected) throw new Exception("Failed to connect to SSID: " + durableInfo.Ssid);

                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.APConnectionFailed, "failed to connect to AP");

                string homeNetworkErrorSsid = null;

                try
                {
                    //Can't use ct because we want to ignore if cancelled. Let GetPairingLog use its internal timeout
                    var response = await GetPairingLog();
                    
                    if (response != null)
                    {
                        StructuredLogger.Debug($"Pairing log response: {response}");

                        await _pairingLogService.SaveRobotPairingLog(response, ct);

                        // The raw JSON value is expected to be a string, and that string is
                        // deserialized again as a PairingLog object.
                        var base64Log = ((JValue)response).Value.ToString();
                        var log = JsonConvert.DeserializeObject<PairingLog>(base64Log);

                        // A log that could not be read as a PairingLog is null, so the
                        // null-conditional checks just leave homeNetworkErrorSsid empty. The SSID
                        // is recorded only when the robot reports both the home-network value -1
                        // and a failed connect.
                        if (log?.HomeNetworkFound == -1 && log?.Connect == false)
                        {
                            homeNetworkErrorSsid = log.Ssid; 
                        }
                    }
                    else
                    {
                        StructuredLogger.Warn("Pairing logs were empty, or we failed retrieving them.");
                    }
                }
                //If we're getting back some kind of parse exception, or otherwise, don't allow that to effect the result of a successful pairing
                catch (Exception e)
                {
                    StructuredLogger.Error($"Unable to obtain pairing logs: {e.Message}");
                }

                // This is called on every run that gets this far. It is passed null when there was
                // no log, no failure in the log, or the log could not be read.
                _durableWizardService.SetHomeNetworkErrorSsid(homeNetworkErrorSsid);

                // Pairing counts as successful here only if at least one of the two info requests
                // to the robot succeeded.
                var success = await LogDurableInfo();

                if (success)
                {
                    _appStoreForSagas.Dispatch(new Next());
                }
                else
                {
                    // This status request has no try block of its own, so if it fails, the generic
                    // catch handles it. Either way, this branch ends by throwing.
                    var getDeviceConnectionStatusResponse = await _robotApi.GetRawDeviceConnectionStatus();

                    var state = ((JValue)getDeviceConnectionStatusResponse).Value.ToString();
                    var respStatus = JObject.Parse(state);
                    var stateValue = Convert.ToString(respStatus["state"]);
                    // A state of "disconnected" only adds a manufacturing-mode log and analytics
                    // event. The failure below is raised in both cases.
                    if (stateValue == "disconnected")
                    {
                        StructuredLogger.Info("Device is in Manufacturing mode.");
                        _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.DeviceInMfgMode, "Device is in Manufacturing mode.");
                    }
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage, AnalyticsConstants.Pairing.DurableInfoLogFailed, "Connected to durable AP, failed to log durable info");
                    throw new Exception("Connected to durable : " + durableInfo.Ssid + ", but unable to get durable info");
                }

                // These fields are filled only here, so a failed attempt never hands back a token
                // or firmware flag for reuse.
                result.thingName = thingName;
                result.token = token;
                result.firmwareDownloadSuccess = firmwareDownloaded;
                result.status = Status.Success;
            }
            catch (FailedToRetrieveFirmwareException ex)
            {
                // GetFirmwareFileAsync wraps its real error as the inner exception, and this
                // branch chooses the action from it. A checksum mismatch dispatches
                // UpdateFirmwareFailed, and anything else dispatches FirmwareRetrievalFailed.
                var fwException = ex.InnerException;
                if (fwException is FirmwareFileChecksumFailedException)
                {
                    StructuredLogger.Error($"Firmware file checksum failed: {ex}");
                    _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(false));
                }
                else
                {
                    StructuredLogger.Error($"Error while retrieving latest firmware: {ex}");
                    _appStoreForSagas.Dispatch(new WifiConnectionFailed(durableInfo, DeviceConnectionErrorReason.FirmwareRetrievalFailed));
                }
            }
            catch (InvalidSsidException ex)
            {
                StructuredLogger.Error($"Error while parsing durable ssid: {durableInfo.Ssid} with exception: {ex}");
                _appStoreForSagas.Dispatch(new WifiConnectionFailed(durableInfo, DeviceConnectionErrorReason.InvalidProductSsid));
            }
            catch (FailedToGetRobotToken ex)
            {
                StructuredLogger.Error($"Failed to get robot token: {ex}");
                _appStoreForSagas.Dispatch(new WifiConnectionFailed(durableInfo, DeviceConnectionErrorReason.GetTokenFailed));
            }
            catch (LocalNetworkAccessRequiredException)
            {
                StructuredLogger.Error("Local network permissions not enabled.");
                _appStoreForSagas.Dispatch(new WifiConnectionFailed(durableInfo, DeviceConnectionErrorReason.LocalNetworkAccessFailed));
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error while pairing: {ex}");

                // When the user cancelled, the error is only logged and no failure action is sent.
                // A firmware download cancelled midway also lands here, because
                // GetFirmwareFileAsync rethrows it as a plain Exception.
                if (!ct.IsCancellationRequested) _appStoreForSagas.Dispatch(new WifiConnectionFailed(durableInfo, DeviceConnectionErrorReason.Unknown));
            }
            finally
            {
                // Clearing the field here, on every exit path, is what makes
                // IsConnectionInProgress return false again.
                cancellationTokenSource = null;
            }

            return result;
        }

        /// <summary>
        /// Returns true from the start of ConnectToDurablesWifi until its finally block runs.
        /// </summary>
        public bool IsConnectionInProgress()
        {
            return cancellationTokenSource != null;
        }
        
        public bool CancelConnection()
        {
            if (cancellationTokenSource != null)
            {
                // Passing true makes the first exception thrown by a registered callback propagate
                // out of Cancel. Once Cancel returns, IsCancellationRequested reads true.
                cancellationTokenSource.Cancel(true);
                return cancellationTokenSource.IsCancellationRequested;
            }

            return false;
        }

        /// <summary>
        /// Returns null on a null response, a 404 (a robot without pairing-log support), or any
        /// exception, so the caller only has to check for null. No cancellation token is passed, so
        /// a cancel does not cut this read short.
        /// </summary>
        private async Task<JRaw> GetPairingLog()
        {
            try
            {
                ApiClientResult<JRaw> response = await _robotApi.GetPairingLog();

                if (response == null || response.StatusCode == HttpStatusCode.NotFound)
                {
                    StructuredLogger.Info("404 on pairing logs; assuming Durable doesn't support pairing logs");
                    return null;
                }
                return response.Result.Value;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error trying to log durable info: {ex}");
                return null;
            }
        }

        //If we at least one call succeeded return true, otherwise return false
        private async Task<bool> LogDurableInfo()
        {
            // Each request sits in its own try block, so a failure of the first still lets the
            // second run. For example, if device info throws but Wi-Fi info succeeds, the result
            // is still true.
            var ableToRetreiveSomeInfo = false;
            try
            {
                var deviceInfo = await _robotApi.GetRawDeviceInfo();
                StructuredLogger.Info($"Durable info: \n {deviceInfo}");
                ableToRetreiveSomeInfo = true;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error trying to log durable info: {ex}");
            }

            try
            {
                var wifiInfo = await _robotApi.GetRawWifiInfo();
                StructuredLogger.Info($"Durable Wifi info: \n {wifiInfo}");
                ableToRetreiveSomeInfo = true;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error trying to log durable wifi info: {ex}");
            }

            return ableToRetreiveSomeInfo;
        }

        /// <summary>
        /// Looks up the firmware location in the cloud, downloads it, and returns whether any
        /// firmware data was obtained. Every exception is rethrown as
        /// FailedToRetrieveFirmwareException, except when cancellation was requested.
        /// </summary>
        private async Task<bool> GetFirmwareFileAsync(DurableWifiConnectionInfo connectionInfo, CancellationToken cancellationToken)
        {
            try
            {
                GetFirmwareInfoFromCloudResponse cloudResponse;

                if (connectionInfo.FirmwareUpdates != null)
                {
                    // When the robot lists pending updates, the one with the lowest Sequence
                    // chooses the firmware type. An empty list makes First throw, and that
                    // surfaces as a retrieval failure.
                    var targetFwUpdate = connectionInfo.FirmwareUpdates.OrderBy(fwUpdate => fwUpdate.Sequence).First();

                    cloudResponse = await _firmwareService.GetLatestFirmwareInfo(connectionInfo.ModelNumber, targetFwUpdate.FirmwareType.ToString().ToLower(), cancellationToken);
                }
                else
                {
                    cloudResponse = await _firmwareService.GetFirmwareInfoForSku(connectionInfo.ModelNumber, null, cancellationToken);
                }

                // The file name is the last URL segment. For example, ".../fw/app.bin" gives
                // "app.bin".
                var filename = cloudResponse.firmwareBinaryUrl.Split('/').Last();

                StructuredLogger.Info($"Latest firmware version will be: {cloudResponse.firmwareVersion}");

                // This model gets a single file through a synchronous call, and success means the
                // file has at least one byte. There is no checksum check on this path.
                if (connectionInfo.ProductType.ModelType == ModelType.SmartClean1)
                {
                    var downloadResult = _downloadService.DownloadAndRetrieveFirmwareFile(cloudResponse.firmwareBinaryUrl, cloudResponse.firmwareVersion);
                    _appStoreForSagas.Dispatch(new DownloadAndFirmwareRetrievalComplete(downloadResult, cloudResponse.firmwareVersion, filename));
                    return (downloadResult?.FileData?.Length ?? 0) != 0;
                }
                else
                {
                    // Other models use a manifest that lists up to three parts: Wifi, Main and
                    // MainUi. Each part that is present must match its SHA-256 before the
                    // completion action is dispatched.
                    var notification = await _downloadService.DownloadFirmwareManifest(cloudResponse.firmwareBinaryUrl);
                    await Task.WhenAll(_downloadService.DownloadFirmwareFile(notification));
                    StructuredLogger.Info($"Latest firmware version is {cloudResponse.firmwareVersion}");

                    if (notification?.Wifi != null && !IsFileChecksumValid(notification.Wifi.FileName, notification.Wifi.Sha256))
                    {
                        throw new FirmwareFileChecksumFailedException();
                    }

                    if (notification?.Main != null && !IsFileChecksumValid(notification.Main.FileName, notification.Main.Sha256))
                    {
                        throw new FirmwareFileChecksumFailedException();
                    }

                    if (notification?.MainUi != null && !IsFileChecksumValid(notification.MainUi.FileName, notification.MainUi.Sha256))
                    {
                        throw new FirmwareFileChecksumFailedException();
                    }

                    _appStoreForSagas.Dispatch(new DownloadFirmwareComplete(notification, cloudResponse.firmwareVersion));

                    // Returns true if at least one of the three parts was listed in the manifest.
                    return (notification?.Wifi != null || notification?.Main != null || notification?.MainUi != null);
                }
            }
            catch (Exception e)
            {
                // A cancelled download is kept out of FailedToRetrieveFirmwareException, so the
                // caller's generic catch handles it and dispatches nothing.
                if (cancellationToken.IsCancellationRequested) throw new Exception("firmware download canceled", e);

                throw new FailedToRetrieveFirmwareException(e);
            }
        }

        /// <summary>
        /// Checks the downloaded file with the given name against the expected SHA-256, through the
        /// file-system and crypto services.
        /// </summary>
        private bool IsFileChecksumValid(string firmwareFileName, string sha256)
        {
            return _fileChecksumValidator.IsChecksumValid(_fileSystemService, _cryptoService, firmwareFileName, sha256);
        }
    }
}
