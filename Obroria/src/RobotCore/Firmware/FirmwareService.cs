/*
 * Sends firmware to a robot in two ways. One pushes the bytes over the robot API in 1024-byte
 * chunks. The other hosts the files on a local HTTP server and tells the robot, over its access
 * point, where to download them. The constructor registers a GET handler at /connect that serves
 * files from the file system. NotifyDurableOfFirmwareAsync adds the access-point address as a
 * prefix and starts the server, and StopServer stops it. Cloud firmware lookups are passed
 * straight to the API client.
 */
using System;
using StructuredLogging;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Extensions;
using Obroria.VeldeNex;
using Obroria.Fake;
using Obroria.Fake.Api;
using Obroria.FileSystem;
using Obroria.Redux.Actions.Firmware;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Utils;

namespace Obroria.RobotCore.Firmware
{
    public class FirmwareService : IFirmwareService
    {
        private readonly IObroriaApiClient _apiClient;
        private readonly IObroriaRobotApiClient _robotApiClient;
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IConnectivityService _connectivityService;
        private readonly IHttpServer _httpServer;
        private readonly IDeviceInfo _deviceInfo;
        /// <summary>
        /// Path segment used both for the handler route and for the download URLs given to the
        /// robot.
        /// </summary>
        private const string FirmwareEndpoint = "connect";

        public FirmwareService(IObroriaApiClient apiClient, IObroriaRobotApiClient robotApiClient, IAppStoreForSagas appStoreForSagas, IConnectivityService connectivityService, IHttpServer httpServer, IDeviceInfo deviceInfo, IFileSystemService fileSystemService)
        {
            _apiClient = apiClient;
            _robotApiClient = robotApiClient;
            _appStoreForSagas = appStoreForSagas;
            _connectivityService = connectivityService;
            _httpServer = httpServer;
            _deviceInfo = deviceInfo;

            httpServer.RegisterHandler("GET", $"/{FirmwareEndpoint}", new FirmwareRequestHandler(fileSystemService));
        }

        public Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfoForSku(string sku, string version, CancellationToken cancellationToken)
        {
            return _apiClient.GetFirmwareInfoForSku(sku, version, cancellationToken);
        }

        public Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfoFromCloud(string thingName, string version, CancellationToken cancellationToken)
        {
            return _apiClient.GetFirmwareInfo(thingName, version, cancellationToken);
        }

        public Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, CancellationToken cancellationToken)
        {
            return _apiClient.GetLatestFirmwareInfo(sku, fwType, cancellationToken);
        }

        /// <summary>
        /// Progress is dispatched as UpdateProgress text only when the whole-percent value changes.
        /// An empty file skips the loop and returns true.
        /// </summary>
        public async Task<bool> SendFirmwareToDurableAsync(byte[] firmwareFile, CancellationToken cancellationToken, bool turnOnApAfterOta = false)
        {
            var offset = 0;
            var fileSize = firmwareFile.Length;
            var retryCount = 0;
            var maxRetryCount = 5;
            var chunkCount = 1;
            // Integer division: a 4096-byte file gives 4, so its chunks report 25%, 50%, 75% and
            // 100%.
            int totalChunks = fileSize / 1024;
            int lastPercentComplete = -1;

            // Sent once before the first chunk. An exception here is not caught and ends the
            // method.
            if (turnOnApAfterOta)
                await _robotApiClient.ConfigRobotApOnAfterOta();
            while (offset < fileSize)
            {
                int percentComplete = (int)(Math.Floor((double)(100 * chunkCount) / totalChunks));
                if (percentComplete == 100 && chunkCount < totalChunks)
                    percentComplete = 99;
                if (percentComplete != lastPercentComplete)
                {
                    lastPercentComplete = percentComplete;
                    _appStoreForSagas.Dispatch(new UpdateProgress($"{percentComplete}%"));
                }

                // Sends 1024 bytes while more than 1024 remain, otherwise the rest. A 3000-byte
                // file goes as 1024, 1024 and 952 bytes, at offsets 0, 1024 and 2048.
                var amountToSend = fileSize - offset-1024 > 0 ? 1024 : fileSize - offset;
                StructuredLogger.Trace($"amountToSend={amountToSend}");
                var dataToSend = firmwareFile.Skip(offset).Take(amountToSend).ToArray();

                try
                {
                    // Cancellation and the retry limit are checked before each attempt. A chunk
                    // therefore gets at most five failed tries before the method returns false.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }

                    if (retryCount >= maxRetryCount)
                    {
                        StructuredLogger.Trace($"Max retries exceeded for chunk {chunkCount}. Bailing.");
                        return false;
                    }

                    StructuredLogger.Trace($"Attempting to send chunk {chunkCount}");

                    var response = await _robotApiClient.SendFirmwareChunk(offset.ToString(), fileSize.ToString(), dataToSend);

                    StructuredLogger.Trace($"Got response for chunk {chunkCount}: {response}");

                    // Only success moves the offset and resets the retry count. A failed chunk is
                    // resent from the same offset on the next pass.
                    if (response.IsSuccess)
                    {
                        retryCount = 0;
                        offset += dataToSend.Length;
                        StructuredLogger.Trace($"Offset for chunk {chunkCount}: {offset}");
                        chunkCount++;
                        continue;
                    }

                    // If something catastrophic happens, just stop the OTA.
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        StructuredLogger.Error($"Got a critical error sending chunk {chunkCount} to robot. Bailing.");
                        return false;
                    }

                    // Other failed statuses count as a retry, as do the exceptions below. Only
                    // BadRequest ends the transfer at once.
                    retryCount++;
                }
                catch (Exception ex)
                {
                    retryCount++;
                    StructuredLogger.Warn($"Failed to send chunk {chunkCount}: {ex}");
                    StructuredLogger.Warn($"Retry count is {retryCount}");
                }
            }

            // The loop exits only once offset reaches fileSize, since each step adds at most the
            // remaining bytes.
            var success = offset == fileSize;

            return success;
        }

        /// <summary>
        /// Returns false without starting the server when no access-point IP is known. The base URL
        /// is logged before that check.
        /// </summary>
        public async Task<bool> NotifyDurableOfFirmwareAsync(NotifyFirmwareRequest firmwareRequest, CancellationToken cancellationToken, string robotSSID)
        {
            var ip = _deviceInfo.GetApIpAddress();
            var baseUrl = ip+":8085/api/";
            StructuredLogger.Trace("Base Url for firmware update "+baseUrl);
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }

            if (firmwareRequest.Wifi != null)
            {
                firmwareRequest.Wifi.Url = $"http://{baseUrl}{FirmwareEndpoint}?file={firmwareRequest.Wifi.FileName}";
            }

            if (firmwareRequest.Main != null)
            {
                firmwareRequest.Main.Url = $"http://{baseUrl}{FirmwareEndpoint}?file={firmwareRequest.Main.FileName}";
            }

            if (firmwareRequest.MainUi != null)
            {
                firmwareRequest.MainUi.Url = $"http://{baseUrl}{FirmwareEndpoint}?file={firmwareRequest.MainUi.FileName}";
            }

            // && binds tighter than ||, so the full request is sent when Main is set or when both
            // Wifi and MainUi are. Otherwise only the Wifi part, or failing that the MainUi part,
            // is wrapped alone. Example: only MainUi set gives an object holding just MainUi.
            var request = firmwareRequest.Wifi != null && firmwareRequest.MainUi != null || firmwareRequest.Main != null? (object)firmwareRequest: firmwareRequest.Wifi != null? new { firmwareRequest.Wifi }:
                firmwareRequest.Main != null?(object)new {firmwareRequest.Main}: new {firmwareRequest.MainUi};

            // The server listens on this prefix before the robot is told to download from it.
            _httpServer.AddPrefixes(new List<string>() { "http://" + baseUrl });
            _httpServer.Run();

            var result = new ApiClientResult<NotifyRobotOfFirmwareResponse>();

            // It is possible that the robot's AP will automatically connect while the the OTA process is running.  In
            // this case we need to immediately send the firmware to the robot.
            var didConnect = await _connectivityService.DidAppConnectTo(robotSSID, shouldJoinAp: true);
            StructuredLogger.Trace($"did we connect to the ap? {didConnect}");
            if (didConnect)
            {
                var timeout = TimeSpan.FromSeconds(15);
                StructuredLogger.Trace($"about to send the fw file {request}");
                result = await _robotApiClient.NotifyRobotOfFirmwareFile(request, shouldSkip100: false, timeout: timeout);
                // If the first notify answers NotFound, it is sent once more with shouldSkip100
                // set to true. Both calls use the 15-second timeout.
                if (result != null && result.StatusCode == HttpStatusCode.NotFound)
                {
                    result = await _robotApiClient.NotifyRobotOfFirmwareFile(request, shouldSkip100: true, timeout: timeout);
                }
            }
            else
            {
                StructuredLogger.Trace("Error: Unable to update firmware. We lost connection to the robot's wifi.");
            }

            // When the access point could not be joined, this reads the default-constructed
            // ApiClientResult created above.
            return result.IsSuccess;
        }

        /// <summary>
        /// The null-conditional call does nothing when no server was injected.
        /// </summary>
        public void StopServer()
        {
            _httpServer?.Stop();
        }
    }
}
