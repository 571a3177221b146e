/*
 * Calls the robot's local HTTP endpoints through IApiClient, sending every request through one
 * retry loop that tolerates a network interface that is still coming up. That loop hands each
 * attempt a short-timeout HttpClient and retries only on timeouts and HTTP transport errors until
 * a further attempt could overrun the overall budget. Results come back in three shapes:
 * GetAsyncResult throws on any non-success status and returns the bare value, GetAsyncResultStatus
 * throws only on 404, and GetAsync and PostAsync return the ApiClientResult untouched for the
 * caller to inspect. The timeout argument on public methods sets that overall retry budget, not
 * the limit for a single request.
 */
namespace Obroria.RobotCore.Api.Client
{
    using Obroria.RobotCore.Api.Client.Models;
    using Obroria.Utils;
    using Newtonsoft.Json.Linq;
    using StructuredLogging;
    using System;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    public class ObroriaRobotApiClient : IObroriaRobotApiClient
    {
        /// <summary>
        /// Defaults for the retry loop: a 20-second overall budget, 1 second between attempts and 5
        /// seconds for each attempt.
        /// </summary>
        public static readonly TimeSpan DefaultMaxOverallAttemptTimeForRequestingWhileNetworkInterfaceInitializes =
            TimeSpan.FromSeconds(20);
        public static readonly TimeSpan DefaultDelayBetweenRequestsWhileNetworkInterfaceInitializes =
            TimeSpan.FromSeconds(1);
        public static readonly TimeSpan DefaultTimeoutForEachRequestWhileNetworkInterfaceInitializes =
            TimeSpan.FromSeconds(5);

        /// <summary>
        /// Per-instance copies of the defaults that the retry loop reads on each attempt, so they
        /// can be changed on an instance before it makes calls.
        /// </summary>
        public TimeSpan MaxOverallAttemptTimeForRequestingWhileNetworkInterfaceInitializes =
            DefaultMaxOverallAttemptTimeForRequestingWhileNetworkInterfaceInitializes;
        public TimeSpan DelayBetweenRequestsWhileNetworkInterfaceInitializes =
            DefaultDelayBetweenRequestsWhileNetworkInterfaceInitializes;
        public TimeSpan TimeoutForEachRequestWhileNetworkInterfaceInitializes =
            DefaultTimeoutForEachRequestWhileNetworkInterfaceInitializes;

        private readonly IApiClient _apiClient;
        private readonly string _baseUrl;

        public ObroriaRobotApiClient(IApiClient apiClient, IAppConfiguration appConfiguration)
        {
            _apiClient = apiClient;
            _baseUrl = appConfiguration.RobotBaseUrl();
            // This 60-second timeout is set on the wrapped client; the retry loop separately
            // passes each attempt an HttpClient with its own per-attempt timeout.
            _apiClient.SetTimeout(TimeSpan.FromSeconds(60));
        }

        public Task<GetRobotInfoResponse> GetWifiInfo(TimeSpan timeout = default)
        {
            return GetAsyncResult<GetRobotInfoResponse>("/info/wifi", timeout);
        }

        public Task<JRaw> GetRawDeviceInfo(TimeSpan timeout = default)
        {
            return GetAsyncResult<JRaw>("/info/device", timeout);
        }

        public Task<JRaw> GetRawWifiInfo(TimeSpan timeout = default)
        {
            return GetAsyncResult<JRaw>("/info/wifi", timeout);
        }

        public Task<JRaw> GetRawDeviceConnectionStatus(TimeSpan timeout = default)
        {
            return GetAsyncResultStatus<JRaw>("/mfg/get_connection_status", timeout);
        }

        public Task<ApiClientResult<SetSsidResponse>> SetSsid(SetSsidRequest ssidRequestPayload, TimeSpan timeout = default)
        {
            return PostAsync<SetSsidResponse>("/connect", ssidRequestPayload, timeout);
        }

        /// <summary>
        /// Never throws: success sets UnableToCommunicateWithRobot to false with the scanned SSIDs,
        /// which may be null, and an offline error sets it to true with null SSIDs. Any other error
        /// is logged and yields false with null SSIDs.
        /// </summary>
        public async Task<AvailableNetworkSsids> GetSsidInfo(TimeSpan timeout = default)
        {
            try
            {
                StructuredLogger.Trace($"Asking durable to scan for available networks");
                var response = await GetAsyncResult<SsidInfoResponse>("/info/scan", timeout);
                var log = response?.Ssids != null && response.Ssids.Any()
                    ? $"Durable found {response.Ssids.Count} ssids"
                    : "Durable with Empty or null response";
                StructuredLogger.Debug(log);

                return new AvailableNetworkSsids
                {
                    Ssids = response?.Ssids,
                    UnableToCommunicateWithRobot = false
                };
            }
            catch (Exception ex)
            {
                if (CheckForInternetConnectionOffline(ex))
                {
                    return new AvailableNetworkSsids
                    {
                        Ssids = null,
                        UnableToCommunicateWithRobot = true
                    };
                }
                StructuredLogger.Error($"Failed to get ssids from durable: {ex}");
            }

            return new AvailableNetworkSsids
            {
                Ssids = null,
                UnableToCommunicateWithRobot = false
            };
        }

        /// <summary>
        /// Matches the whole lower-cased exception text, inner exceptions included, so the offline
        /// message is found wherever it is nested.
        /// </summary>
        private bool CheckForInternetConnectionOffline(Exception ex) =>
            ex.ToString()?.ToLower().Contains("the internet connection appears to be offline") ?? false;

        public Task<SendTokenToRobotResponse> SendTokenToRobot(string tokenForRobot)
        {
            // Passes no timeout, so the default 20-second retry budget applies, and a non-success
            // status throws ObroriaApiClientException.
            return GetAsyncResult<SendTokenToRobotResponse>("/idreq?muid=" + tokenForRobot);
        }

        public async Task SendKey(string data)
        {
            // The result is only logged; a non-success status does not throw here, so only
            // exceptions reach the caller.
            var result = await PostAsync<SendCertAndKeyResponse>("/security/store_key", data);
            StructuredLogger.Debug($"{nameof(SendKey)} {nameof(result)}={result}");
        }

        public async Task SendCert(string data)
        {
            var result = await PostAsync<SendCertAndKeyResponse>("/security/store_cert", data);
            StructuredLogger.Debug($"{nameof(SendCert)} {nameof(result)}={result}");
        }

        public async Task<ApiClientResult<SendFirmwareChunkResponse>> SendFirmwareChunk(
            string offset, string fileSize, byte[] payload)
        {
            var path = $"/mapi/ota_upgrade?offset={offset}&filesize={fileSize}";
            // Calls the wrapped client directly and bypasses the retry loop, so a timeout or
            // transport error on a chunk propagates on the first failure.
            return await _apiClient.PostAsync<SendFirmwareChunkResponse>(path, payload);
        }

        public Task ConfigRobotApOnAfterOta()
        {
            return PostAsync<string>("/ap_after_ota", null);
        }

        public Task<ApiClientResult<NotifyRobotOfFirmwareResponse>> NotifyRobotOfFirmwareFile(
            object request, bool useEngineeringEndpoint = false, TimeSpan timeout = default)
        {
            if (useEngineeringEndpoint)
            {
                StructuredLogger.Trace("Using engineering start OTA endpoint.");
                // This branch passes no timeout, so the engineering endpoint always uses the
                // default retry budget whatever the caller supplied.
                return PostAsync<NotifyRobotOfFirmwareResponse>("/eng/ota/start", request);
            }

            return PostAsync<NotifyRobotOfFirmwareResponse>("/ota/start", request, timeout);
        }

        public Task<ApiClientResult<FirmwareUpdateProgressResponse>> GetFirmwareUpdateProgress(
            bool useEngineeringEndpoint = false, TimeSpan timeout = default)
        {
            if (useEngineeringEndpoint)
            {
                StructuredLogger.Trace("Using engineering status endpoint.");
                return GetAsync<FirmwareUpdateProgressResponse>("/eng/ota/status", timeout);
            }

            StructuredLogger.Trace("Using default status endpoint.");
            return GetAsync<FirmwareUpdateProgressResponse>("/ota/status", timeout);
        }

        public Task<ApiClientResult<JRaw>> GetPairingLog(TimeSpan timeout = default)
        {
            return GetAsync<JRaw>("/info/pairingLog", timeout);
        }

        /// <summary>
        /// Returns the untyped task, so callers can await completion but cannot see the response
        /// status.
        /// </summary>
        public Task SetWifiInfo(WifiInfoPayload payload)
        {
            return PostAsync<WifiInfoPayload>("/apselect", payload);
        }

        /// <summary>
        /// Throws ObroriaApiClientException carrying the path and status on any non-success
        /// response, so callers receive either a value or an exception.
        /// </summary>
        private async Task<T> GetAsyncResult<T>(string path, TimeSpan timeout = default)
        {
            var response =
                await RetryRequestWhileNetworkInterfaceInitializes<ApiClientResult<T>>(_apiClient.GetAsync<T>, path, timeout);
            if (!response.IsSuccess)
            {
                throw new ObroriaApiClientException($"{path} Status Code: {response.StatusCode}");
            }
            return response.Result.Value;
        }

        /// <summary>
        /// Only a 404 throws; every other status, success or not, falls through to reading
        /// Result.Value.
        /// </summary>
        private async Task<T> GetAsyncResultStatus<T>(string path, TimeSpan timeout = default)
        {
            var response =
                await RetryRequestWhileNetworkInterfaceInitializes<ApiClientResult<T>>(_apiClient.GetAsync<T>, path, timeout);
            if(response.StatusCode == HttpStatusCode.NotFound)
            {
                throw new ObroriaApiClientException($"{path} Status Code: {response.StatusCode}");
            }
            return response.Result.Value;
        }

        private async Task<ApiClientResult<T>> GetAsync<T>(string path, TimeSpan timeout = default)
        {
            var response =
                await RetryRequestWhileNetworkInterfaceInitializes<ApiClientResult<T>>(_apiClient.GetAsync<T>, path, timeout);
            return response;
        }

        private async Task<ApiClientResult<T>> PostAsync<T>(string path, object payload, TimeSpan timeout = default)
        {
            var response =
                await RetryRequestWhileNetworkInterfaceInitializes<ApiClientResult<T>>(_apiClient.PostAsync<T>, path, payload, timeout);
            return response;
        }

        /// <summary>
        /// Adapts the GET signature to the shared loop, passing a default cancellation token and
        /// the loop's HttpClient on every attempt.
        /// </summary>
        private Task<T> RetryRequestWhileNetworkInterfaceInitializes<T>(
            Func<string, CancellationToken, System.Net.Http.HttpClient, Task<T>> requestMethod,
            string path,
            TimeSpan overallTimeout = default)
        {
            StructuredLogger.Trace($"Requesting durable GET {path} while network interface initializes; will retry if necessary");
            return RetryMethodWhileNetworkInterfaceInitializes(
                httpClient => requestMethod.Invoke(path, default, httpClient),
                overallTimeout);
        }

        /// <summary>
        /// POST counterpart of the overload above; the same payload object is resent on each
        /// attempt.
        /// </summary>
        private Task<T> RetryRequestWhileNetworkInterfaceInitializes<T>(
            Func<string, object, CancellationToken, System.Net.Http.HttpClient, Task<T>> requestMethod,
            string path,
            object payload,
            TimeSpan overallTimeout = default)
        {
            StructuredLogger.Trace($"Requesting durable POST {path} while network interface initializes; will retry if necessary");
            return RetryMethodWhileNetworkInterfaceInitializes(
                httpClient => requestMethod.Invoke(path, payload, default, httpClient),
                overallTimeout);
        }

        /// <summary>
        /// Worked example with the defaults: an attempt that times out at 5 s gives 5+1+5 = 11 s
        /// worst case, within 20, so it retries; one failing at about 11 s gives 17, still within
        /// budget; one failing at about 17 s gives 23, over 20, so it rethrows. Timeouts therefore
        /// allow about three attempts, while fast transport errors allow more.
        /// </summary>
        private async Task<T> RetryMethodWhileNetworkInterfaceInitializes<T>(
            Func<System.Net.Http.HttpClient, Task<T>> requestMethod,
            TimeSpan overallTimeout = default)
        {
            // A default TimeSpan is zero, so leaving the timeout unset, or passing zero, selects
            // the instance's overall budget.
            if (overallTimeout == default)
            {
                overallTimeout = MaxOverallAttemptTimeForRequestingWhileNetworkInterfaceInitializes;
            }

            // One client is created per call and reused for every retry within it.
            var httpClient = new System.Net.Http.HttpClient
            {
                Timeout = TimeoutForEachRequestWhileNetworkInterfaceInitializes
            };

            var start = DateTime.UtcNow;
            while (true)
            {
                try
                {
                    var response = await requestMethod.Invoke(httpClient);
                    return response;
                }
                catch (Exception ex)
                {
                    // Any other exception is rethrown at once without retrying.
                    var isTimeoutOrNoConnection = ex is TaskCanceledException || ex is System.Net.Http.HttpRequestException;
                    if (!isTimeoutOrNoConnection)
                    {
                        throw;
                    }

                    StructuredLogger.Warn($"Network interface probably wasn't ready for request: {ex}");
                    var end = DateTime.UtcNow;
                    var timeSpent = end - start;
                    var worstCaseTimeSpentIfWeRetry =
                        timeSpent + DelayBetweenRequestsWhileNetworkInterfaceInitializes +
                        TimeoutForEachRequestWhileNetworkInterfaceInitializes;
                    // The check is made before waiting, so the loop gives up when another full
                    // attempt could not finish within the budget rather than after overrunning it.
                    if (worstCaseTimeSpentIfWeRetry > overallTimeout)
                    {
                        StructuredLogger.Warn("Tried request for long enough; network interface should've initialized by now; giving up");
                        throw;
                    }
                }

                StructuredLogger.Info("Waiting for network interface before requesting again...");
                // Reached only after a caught, retryable failure, because a successful attempt has
                // already returned.
                await Task.Delay(DelayBetweenRequestsWhileNetworkInterfaceInitializes);
            }
        }
    }
}
