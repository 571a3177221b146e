/*
 * Wraps an injected IApiClient to expose the app's backend REST calls as typed methods. Each
 * public method builds a relative path with its query string and hands it to a private helper,
 * which times the call with MethodTimer and either unwraps Result.Value or returns the whole
 * ApiClientResult. Calls for login, logout, account creation, password reset, terms, country and
 * product lists, feature flags and version checks pass a new HttpClient built on the shared
 * _innerHandler, while the rest pass null or no client. Some methods catch exceptions and return
 * null, an empty list or a filled default object instead of throwing.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization.Models;
using Obroria.Resx;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Api.Models.ContentNotifications;
using Obroria.RobotCore.Commands.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Sound.Models;
using Obroria.RobotCore.Zones;
using Obroria.Status.Models;
using Obroria.Ui.Account;
using Obroria.Utils;
using Newtonsoft.Json;
using StructuredLogging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive;
using System.Threading;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Api.Client
{
    public class ObroriaApiClient : IObroriaApiClient
    {
        /// <summary>
        /// Shared client for every request; the constructor sets its timeout once, and
        /// SetHttpMessageHandler can replace its handler later.
        /// </summary>
        private readonly IApiClient _apiClient;
        private readonly IAppConfiguration _appConfig;
        private const string DateYearFormat = "yyyy-MM-dd";
        /// <summary>
        /// Built once from the device info and handed to every per-call HttpClient, so all those
        /// instances share this one handler.
        /// </summary>
        HttpMessageHandler _innerHandler;

        public ObroriaApiClient(IApiClient apiClient, IAppConfiguration appConfig, IDeviceInfo deviceInfo)
        {
            _apiClient = apiClient;
            // Sixty seconds applies to all later requests made through _apiClient.
            _apiClient.SetTimeout(TimeSpan.FromSeconds(60));
            _appConfig = appConfig;           
            _innerHandler = new ObroriaHttpHandler(deviceInfo);
        }

        public Task<SupportedLanguagesResponse> GetSupportedLanguages(CancellationToken cancellationToken)
            => GetAsyncWithoutToken<SupportedLanguagesResponse>("/content/available-languages", cancellationToken);

        /// <summary>
        /// An empty or null thingNames drops the serialNumbers filter, e.g. (null, 100, 200) gives
        /// "/history/summaries?startDate=100&amp;endDate=200", while ("X1", 100, 200) gives
        /// "/history/summaries?serialNumbers=X1&amp;startDate=100&amp;endDate=200".
        /// </summary>
        public Task<ProductCleanHistoryResult> GetProductCleanHistory(string thingNames, double startDate, double endDate)
        {
            if (string.IsNullOrEmpty(thingNames))
            {
                return GetAsync<ProductCleanHistoryResult>($"/history/summaries?startDate={startDate}&endDate={endDate}");
            }
            else
            {
                return GetAsync<ProductCleanHistoryResult>($"/history/summaries?serialNumbers={thingNames}&startDate={startDate}&endDate={endDate}");
            }
        }
            
        /// <summary>
        /// Serial numbers and dates go into the query as they are, with no escaping.
        /// </summary>
        public Task<ProductSessionHistoryResult> GetProductSessionHistory(string thingName, double startDate, double endDate)
            => GetAsync<ProductSessionHistoryResult>($"/history/sessions?serialNumbers={thingName}&startDate={startDate}&endDate={endDate}");

        /// <summary>
        /// Unlike the other history calls, this endpoint takes the serial list under the query key
        /// thingNames.
        /// </summary>
        public Task<CrosswaveCleanCyclesResult> GetCrosswaveCleanCycles(string thingNames, double startDate, double endDate)
            => GetAsync<CrosswaveCleanCyclesResult>($"/history/crossWaveCycles?thingNames={thingNames}&startDate={startDate}&endDate={endDate}");

        public Task<RobotCommandHistoryResult> GetProductCommands(string thingNames, double startDate, double endDate)
            => GetAsync<RobotCommandHistoryResult>($"/history/commands?serialNumbers={thingNames}&startDate={startDate}&endDate={endDate}");

        public Task<ProductsGetLifetimesResult> GetProductLifetimeData(string thingNames)
            => GetAsync<ProductsGetLifetimesResult>($"/history/lifetimes?serialNumbers={thingNames}");

        /// <summary>
        /// mobileVersion is appended only when it is non-empty, e.g. ("S1", "2.0") gives
        /// "/firmware/latest?sku=S1&amp;mobileVersion=2.0" and ("S1", null) gives
        /// "/firmware/latest?sku=S1".
        /// </summary>
        public Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfoForSku(string sku, string mobileVersion, CancellationToken cancellationToken)
        {
            var url = $"/firmware/latest?sku={sku}";
            if (!string.IsNullOrEmpty(mobileVersion))
                url = $"{url}&mobileVersion={mobileVersion}";
            return GetAsync<GetFirmwareInfoFromCloudResponse>(url, cancellationToken);
        }

        /// <summary>
        /// Same endpoint as GetFirmwareInfoForSku, but it selects by serialNumber instead of sku.
        /// </summary>
        public Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfo(string thingName, string mobileVersion, CancellationToken cancellationToken)
        {
            var url = $"/firmware/latest?serialNumber={thingName}";
            if (!string.IsNullOrEmpty(mobileVersion))
                url = $"{url}&mobileVersion={mobileVersion}";
            return GetAsync<GetFirmwareInfoFromCloudResponse>(url, cancellationToken);
        }

      

        public Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, CancellationToken cancellationToken)
        {
            var path = $"/firmware/latest?sku={sku}&type={fwType}";
            return GetAsync<GetFirmwareInfoFromCloudResponse>(path, cancellationToken);
        }

        
        /// <summary>
        /// Overload that also sends locale; the three-argument version omits it.
        /// </summary>
        public Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, string locale, CancellationToken cancellationToken)
        {
            var path = $"/firmware/latest?sku={sku}&type={fwType}&locale={locale}";
            return GetAsync<GetFirmwareInfoFromCloudResponse>(path, cancellationToken);
        }

        public Task<FirmwareUpdatesResponse> GetFirmwareUpdates(FirmwareUpdatesRequest firmwareUpdatesRequest, CancellationToken cancellationToken)
        {
            // The request object builds its own query string, and it is placed after '?' with no
            // further encoding.
            var path = $"/firmware/updates?{firmwareUpdatesRequest.toQueryString()}";
            return GetAsync<FirmwareUpdatesResponse>(path, cancellationToken);
        }

        public async Task<GetTermsAndConditionsResponse> GetTermsAndConditions(string country, string language)
        {
            // Sends through a new HttpClient on _innerHandler with no cancellation, and returns
            // Result.Value without checking IsSuccess first.
            var result = await _apiClient.GetAsync<GetTermsAndConditionsResponse>("/terms?country=" + country + "&language=" + language, CancellationToken.None, new HttpClient(_innerHandler));
            return result.Result.Value;
        }

        public async Task<bool> AcceptTermsAndConditions(string termsAndConditionsId)
        {
            // Accepted is always true; this method has no way to decline terms.
            var payload = new AcceptTermsAndConditionsPayload()
            {
                Id = termsAndConditionsId,
                Accepted = true
            };
            var response = await PostAsync<AcceptTermsAndConditionsResponse>($"/users/self/terms", payload);
            // Callers see only the success flag, not the response body.
            return response.IsSuccess;
        }
             

        public Task<GetFirmwareInfoByNameResponse> GetFirmwareByName(string firmwareName)
        => GetAsync<GetFirmwareInfoByNameResponse>($"/firmware?name={firmwareName}");

        public Task<ApiClientResult<GetTokenForRobotResponse>> GetTokenForRobot(GetTokenForRobotRequest payload, CancellationToken cancellationToken)
            => PostAsync<GetTokenForRobotResponse>("/robot-cert-tokens", payload, cancellationToken);

        public Task<List<PairingSessionResponse>> GetPairingSessionsForThing(string thingName, string pairingToken, CancellationToken cancellationToken)
            => GetAsync<List<PairingSessionResponse>>($"/users/self/pairing-sessions/completed?thingName={thingName}&pairingToken={pairingToken}", cancellationToken);

        public async Task<ApiClientResult<LogInResult>> LogIn(LogInPayload.User payload)
        {
            // Returns the full result so callers can inspect the status code and failure, not just
            // the token.
            var response = await _apiClient.PostAsync<LogInResult>("/tokens", payload, CancellationToken.None, new HttpClient(_innerHandler));
            return response;
        }

        /// <summary>
        /// Like LogIn, it uses a new HttpClient on _innerHandler and ignores cancellation.
        /// </summary>
        public Task<ApiClientResult<LogOutResult>> LogOut(LogOutPayload.Root payload)
            => _apiClient.PostAsync<LogOutResult>("/tokens/revoke", payload, CancellationToken.None, new HttpClient(_innerHandler));

        public Task<TermsAndConditionRegionPayload> GetUserTandCRegion(string userId) 
        {
            return GetAsync<TermsAndConditionRegionPayload>($"/users/" + userId + "/terms");
        }

        /// <summary>
        /// Example: ("fr", "3") requests "/languages/fr/versions/latest?current=3"; an empty
        /// version drops the current parameter. The whole ApiClientResult is returned so callers
        /// can tell a failure from an empty body.
        /// </summary>
        public Task<ApiClientResult<LanguageTranslation>> GetLanguageStrings(string languageCode, string version)
        {
            var relativePath = $"/languages/" + languageCode + "/versions/latest";
            if(!string.IsNullOrEmpty(version))
            {
                relativePath = $"{relativePath}?current={version}";
            }
            return GetAsyncResult<LanguageTranslation>(relativePath);
        }

        /// <summary>
        /// Shares the "/tokens" path with LogIn but goes through the timed PostAsync helper and the
        /// default client instead of _innerHandler.
        /// </summary>
        public Task<ApiClientResult<LogInResult>> RefreshAccessToken(RefreshAccessTokenPayload payload)
            => PostAsync<LogInResult>("/tokens", payload);

        public async Task<MqttUrlResult> GetMqttSignedUrl(CancellationToken cancellationToken)
            => await GetAsync<MqttUrlResult>("/connection", cancellationToken);

        private async Task<T> GetUriAsync<T>(Uri uri, CancellationToken cancellationToken = default(CancellationToken))
        {
            var apiResult = await _apiClient.GetUriAsync<T>(uri, cancellationToken);
            return apiResult.Result.Value;
        }

        /// <summary>
        /// The timing label is the prefix joined to the path, e.g. "ObroriaApiClient -
        /// GetAsync/users/self". Passes null as the client argument and returns Result.Value with
        /// no success check.
        /// </summary>
        private async Task<T> GetAsync<T>(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            var apiResult = await MethodTimer.Time($"ObroriaApiClient - GetAsync{path}", () => _apiClient.GetAsync<T>(path, cancellationToken, null));
            return apiResult.Result.Value;
        }

        /// <summary>
        /// Returns the whole result so the caller can check IsSuccess and StatusCode itself; it
        /// passes no client argument.
        /// </summary>
        private async Task<ApiClientResult<T>> GetAsyncResult<T>(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await MethodTimer.Time($"ObroriaApiClient - GetAsyncResult{path}", () => _apiClient.GetAsync<T>(path, cancellationToken));
        }

        private async Task<T> GetAsyncWithoutToken<T>(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Each call creates a new HttpClient over the shared _innerHandler; the timing label
            // uses the word GetAnonymousAsync.
            var apiResult = await MethodTimer.Time($"ObroriaApiClient - GetAnonymousAsync{path}", () => _apiClient.GetAsync<T>(path, cancellationToken, new HttpClient(_innerHandler)));
            return apiResult.Result.Value;
        }

        public async Task<CountriesResult> GetCountriesForTermsAndConditions()
        {
            return await GetAsyncWithoutToken<CountriesResult>("/countries");
        }

        private async Task<ApiClientResult<Stream>> GetStreamFromArbitraryUrlAsync(string url)
        {
            // url is an absolute address, not a path relative to the API base; GetUserGuide uses
            // it to fetch a document stream.
            var apiResult = await MethodTimer.Time($"ObroriaApiClient - GetStreamFromArbitraryUrlAsync{url}", () => _apiClient.GetStreamFromArbitraryUrlAsync(url));
            return apiResult;
        }

        /// <summary>
        /// The boolean comes straight from _apiClient; this helper does not inspect or log the
        /// outcome.
        /// </summary>
        private async Task<bool> PatchAsync(string path, object payload = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await MethodTimer.Time($"ObroriaApiClient - PatchAsync{path}", () => _apiClient.PatchAsync(path, payload, cancellationToken));
        }

        private async Task<bool> PutAsync(string path, object payload = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await MethodTimer.Time($"ObroriaApiClient - PutAsync{path}", () => _apiClient.PutAsync(path, payload, cancellationToken));
        }

        /// <summary>
        /// Returns the full result so callers choose whether to read IsSuccess, StatusCode or the
        /// value.
        /// </summary>
        private async Task<ApiClientResult<T>> PostAsync<T>(string path, object payload = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var apiResult = await MethodTimer.Time($"ObroriaApiClient - PostAsync{path}", () => _apiClient.PostAsync<T>(path, payload, cancellationToken));
            return apiResult;
        }

        /// <summary>
        /// Logged under the same "PostAsync" label prefix as PostAsync, so the two are not told
        /// apart in timings. The byte array is passed as the payload object to the same
        /// _apiClient.PostAsync.
        /// </summary>
        private async Task<ApiClientResult<T>> PostFileBytesAsync<T>(string path, byte[] payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            var apiResult = await MethodTimer.Time($"ObroriaApiClient - PostAsync{path}", () => _apiClient.PostAsync<T>(path, payload, cancellationToken));
            return apiResult;
        }

        /// <summary>
        /// The stream is handed over as it is; LogBatch is the caller here.
        /// </summary>
        private async Task<ApiClientResult<T>> PostStreamAsync<T>(string path, Stream payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            var apiResult = await MethodTimer.Time($"ObroriaApiClient - PostStreamAsync{path}", () => _apiClient.PostStreamAsync<T>(path, payload, cancellationToken));
            return apiResult;
        }

        private async Task<bool> DeleteAsync(string path, object payload = null)
        {
            // DELETE may carry a body; DeleteRobot and DeregisterForReplenishment pass one.
            return await MethodTimer.Time($"ObroriaApiClient - DeleteAsync{path}", () => _apiClient.DeleteAsync(path, payload));
        }

        /// <summary>
        /// Unlike the GetAsync helper, this checks IsSuccess and throws on failure, with no timing.
        /// A failure gives a message such as "/tokens Status Code: 401".
        /// </summary>
        public async Task<AuthToken> GetUserId()
        {
            var path = "/tokens";
            var apiResult = await _apiClient.GetAsync<AuthToken>(path, CancellationToken.None);
            if (apiResult.IsSuccess)
            {
                return apiResult.Result.Value;
            }
            throw new ObroriaApiClientException($"{path} Status Code: { apiResult.StatusCode}");
        }

        /// <summary>
        /// PATCH to "/robot/{thingId}"; the object is sent as given and only the success flag comes
        /// back.
        /// </summary>
        public Task<bool> UpdateRobot(object robotUpdates, string thingId)
            => PatchAsync("/robot/" + thingId, robotUpdates);

        public Task<bool> DeleteRobot(DeleteRobotRequest request, string thingName)
            => DeleteAsync("/robot/" + thingName, request);

        /// <summary>
        /// The string result is dropped; the task completes when the post does, and callers get no
        /// success flag.
        /// </summary>
        public Task CreatePairingSession(CreatePairingSessionPayload payload)
            => PostAsync<string>("/pairing-sessions", payload);

        /// <summary>
        /// Sent through a new HttpClient on _innerHandler; the full result carries either the login
        /// data or the failure.
        /// </summary>
        public Task<ApiClientResult<LogInResult>> CreateAccount(CreateAccountPayload payload)
            => _apiClient.PostAsync<LogInResult>("/users", payload, CancellationToken.None, new HttpClient(_innerHandler));

        public Task<bool> SaveUser(UserDataRaw payload)
            => PatchAsync("/users/self", payload);

        public Task<bool> SaveContactProfile(ContactProfileRaw payload)
            => PutAsync("/users/self/contact-profile", payload);

        //Get product information for this Region and Language
        public async Task<GetProductDetailsResponse[]> GetProductContent(string region, string language)
            => await GetAsync<GetProductDetailsResponse[]>("/content/product?region=" + region + "&language=" + language);

        /// <summary>
        /// Keys of the dictionary come from the response; the region is placed in the path without
        /// escaping.
        /// </summary>
        public Task<Dictionary<string, PairingProduct>> GetProductsForPairing(string region)
            => GetAsyncWithoutToken<Dictionary<string, PairingProduct>>("/products/region/" + region);

        public Task<bool> SaveLanguagePreference(SaveLanguagePreferenceRequest payload, CancellationToken cancellationToken = default(CancellationToken))
            => PutAsync("/users/self/language", payload,cancellationToken);        

        /// <summary>
        /// PostAsync&lt;bool&gt; gives an ApiClientResult&lt;bool&gt;, which is returned here as
        /// the non-generic ApiClientResult.
        /// </summary>
        public async Task<ApiClientResult> SaveUserFeedback(UserFeedbackPayload payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await PostAsync<bool>("/users/self/send-feedback", payload, cancellationToken);
        }
            

        public Task<bool> SaveProductSummaryCardPreferences(Dictionary<ProductFamily, ProductSummaryCardRaw> payload)
            => PutAsync("/users/self/landing-page-preferences", payload);

        public async Task<ApiClientResult> RegisterProduct(RegisterProductPayload payload)
        {
            var result = await PostAsync<bool>("/product-registrations", payload);
            return result;
        }


        public Task<GetProductRegistrationInfoResponse> GetProductRegistrationInfo(CancellationToken cancellationToken)
            => GetAsync<GetProductRegistrationInfoResponse>("/product-registrations", cancellationToken);

        /// <summary>
        /// Country is lowercased and null becomes empty, e.g. "US" gives "us"; language is sent
        /// unchanged.
        /// </summary>
        public Task<GetContentResult> GetLatestContent(string language, string country, CancellationToken cancellationToken)
        {
            try
            {
                country = country?.ToLower() ?? "";
                var relativePath = $"/content/latest?language={language}&country={country}";
                return GetAsync<GetContentResult>(relativePath, cancellationToken);
            }
            catch(Exception e)
            {
               StructuredLogger.Warn($"Error getting content: {e}");
                return null;
            }
            
        }


        public Task<bool> DeleteSchedule(string thingId, string scheduleId)
            => DeleteAsync($"/schedules/{thingId}/{scheduleId}");

        public Task<ApiClientResult<Stream>> GetUserGuide(string userGuideUrl)
            => GetStreamFromArbitraryUrlAsync(userGuideUrl);

        /// <summary>
        /// Model number goes through EscapeUriString, which leaves reserved characters such as '/'
        /// and '&amp;' as they are, while region goes through EscapeDataString, which
        /// percent-encodes them.
        /// </summary>
        public async Task<ProductDetailsResult> GetProductDetails(string modelNumber, string region)
        {
            var modelNumberArg = Uri.EscapeUriString(modelNumber);
            var regionArg = Uri.EscapeDataString(region);
            ProductDetailsResult details = null;
            try
            {
                details = await GetAsync<ProductDetailsResult>($"/products/{modelNumberArg}?region={regionArg}");
            }
            catch (Exception ex)
            {
                // Any failure, including a failed request, leaves details null, and the steps
                // below replace it.
                StructuredLogger.Debug($"Prevented crash here. {ex}");
            }
           
            // From here the result is never null and Content, UserGuides and Videos are never
            // null, so callers can iterate them directly; after a failure they are empty.
            details = details ?? new ProductDetailsResult();
            details.Content = details.Content ?? new ProductDetailsContentResult();
            details.Content.UserGuides = details.Content.UserGuides ?? new List<ProductDetailsUserGuideResult>();
            details.Content.Videos = details.Content.Videos ?? new List<ProductDetailsVideoResult>();
            return details;
        }

        public Task<UserDataRaw> GetUserData()
            => GetAsync<UserDataRaw>("/users/self");

        public async Task<bool> DeleteUserData()
        {
            var result = await DeleteAsync("/users/self");
            return result;
        }

        public Task<ApiClientResult<ContactProfileRaw>> GetContactProfile()
            => GetAsyncResult<ContactProfileRaw>("/users/self/contact-profile");

        /// <summary>
        /// A reset is requested before the user can log in, so it uses the _innerHandler client
        /// like LogIn.
        /// </summary>
        public Task<ApiClientResult<string>> SendPasswordResetLink(ForgotPasswordRequest payload)
            => _apiClient.PostAsync<string>("/users/passwordReset", payload, CancellationToken.None, new HttpClient(_innerHandler));

        /// <summary>
        /// userId goes into the path, e.g. "/users/42/password".
        /// </summary>
        public Task<ApiClientResult<string>> ChangePassword(ChangePasswordRequest payload, string userId)
            => PostAsync<string>($"/users/{userId}/password", payload);

        public Task<bool> SetNotificationPreferences(NotificationPreferences payload)
            => PutAsync("/users/self/notifcation-preferences", payload);

        /// <summary>
        /// Replaces the handler inside _apiClient only; _innerHandler is unchanged, so calls that
        /// build their own HttpClient keep the handler from the constructor.
        /// </summary>
        public void SetHttpMessageHandler(HttpMessageHandler handler)
           => _apiClient.SetHttpHandler(handler);

        public async Task<bool> LogBatch(Stream logs)
        {

            // Only the success flag is used; the response body is typed as object and dropped.
            var result = await PostStreamAsync<object>("/log-batches", logs);
            return result.IsSuccess;
        }

        /// <summary>
        /// Mobile and robot uploads differ only in the route given to LogFiles.
        /// </summary>
        public async Task<DebugLogResult> LogMobileFiles(string[] files, CancellationToken cancellationToken)
        {
            return await LogFiles("/log-batches/mobile", files, cancellationToken);
        }

        public async Task<DebugLogResult> LogRobotFiles(string[] files, CancellationToken cancellationToken)
        {
            return await LogFiles("/log-batches/robot", files, cancellationToken);
        }

        /// <summary>
        /// Files are uploaded one at a time in array order. Missing files and files that fail to
        /// read are skipped without touching IsSuccess; only a failed upload sets it to false. An
        /// empty array gives IsSuccess true and no link.
        /// </summary>
        private async Task<DebugLogResult> LogFiles(string path, string[] files, CancellationToken cancellationToken)
        {
            var logResult = new DebugLogResult() { IsSuccess = true };
            foreach (var file in files)
            {
                var filePath = file;
                if (File.Exists(filePath) == false)
                {
                    continue;
                }

                byte[] fileBytes = null;
                try
                {
                    // The read runs on the thread pool; the token stops Task.Run only if it is
                    // already cancelled before the read starts.
                    await Task.Run(() => fileBytes = File.ReadAllBytes(filePath), cancellationToken);
                }
                catch (Exception e)
                {
                    StructuredLogger.Error($"Encountered error reading in file: {filePath}");
                    continue;
                }

                var result = await PostFileBytesAsync<LogUploadResult>(path, fileBytes, cancellationToken);
                // Checked after each upload. On cancellation the loop stops before that upload's
                // result is recorded.
                if (cancellationToken.IsCancellationRequested)
                    break;

                // Each successful upload whose path does not contain "Archived" overwrites the
                // link. For ["a.log", "Archived/b.log", "c.log"], all succeeding, the link comes
                // from c.log; a null link becomes "".
                if (result.IsSuccess && !filePath.Contains("Archived"))
                {
                    logResult.S3Link = result?.Result.Value?.S3Link ?? "";
                }

                if (!result.IsSuccess)
                {
                    logResult.IsSuccess = false;
                }
            }

            return logResult;
        }

        async public Task<bool> RegisterForPushNotifications(string platform, string pushNotificationToken, bool isDev)
        {
            return false;
        }

        public Task<AlexaSkillStatusResult> GetAlexaSkillStatus()
            => GetAsync<AlexaSkillStatusResult>("/alexa");

        public Task<AlexaSkillInfoResult> GetAlexaSkillInfo()
            => GetAsync<AlexaSkillInfoResult>("/alexa/link");

        /// <summary>
        /// POST to the same path that UpdateOnHandInventory uses; what it does depends on which
        /// payload fields are set.
        /// </summary>
        public async Task<ApiClientResult<ReplenishableThingsRegistrationResponse>> RegisterForReplenishment(ReplenishableThingPayload payload)
        {
            var result = await PostAsync<ReplenishableThingsRegistrationResponse>("/drs/replenishment", payload);
            return result;
        }

        public async Task<ReplenishableThingsResponse> GetReplenishableThings()
        {
            try
            {
                // Any exception from the request is logged at debug level and turned into null, so
                // callers must handle null.
                var result = await GetAsync<ReplenishableThingsResponse>("/drs/replenishment/user");
                return result;

            }
            catch (Exception ex)
            {
                StructuredLogger.Debug($"DRS exception---- {ex}");
                return null;
            }

        }

        public async Task<bool> DeregisterForReplenishment(ReplenishableThingPayload payload)
        {
            // The payload is sent as the DELETE body to select the registration.
            var result = await DeleteAsync("/drs/replenishment", payload);
            return result;
        }

        /// <summary>
        /// Only ReplenishmentId and OnHandInventory are set; the payload goes to the same POST path
        /// as registration.
        /// </summary>
        public async Task<bool> UpdateOnHandInventory(string replenishmentId, decimal onHandInventory)
        {
            var payload = new ReplenishableThingPayload
            {
                ReplenishmentId = replenishmentId,
                OnHandInventory = onHandInventory
            };

            var response = await PostAsync<ReplenishableThingsRegistrationResponse>($"/drs/replenishment", payload);
            return response.IsSuccess;
        }

        /// <summary>
        /// Never returns null: a missing Item or Messages, or any exception, leaves the empty list
        /// created here.
        /// </summary>
        public async Task<List<DurableNotification>> GetDurableNotifications(CancellationToken cancellationToken)
        {
            var messages = new List<DurableNotification>();

            try
            {
                var response = await GetAsync<GetDurableNotificationResponse>("/users/self/notifications", cancellationToken);
                messages = response?.Item?.Messages ?? messages;
            }
            catch (Exception ex)
            {
                StructuredLogger.Debug($"Prevented crash here. {ex}");
            }

            return messages;
        }

        public Task<bool> UpdateDurableMessage(UpdateNotificationBody messageUpdate)
              => PutAsync("/users/self/notifications", messageUpdate);

        public async Task<List<FeatureStatusFlag>> GetFeatureFlagStatusResult(string appSpecPayload)
        {
            try
            {
                // appSpecPayload is appended to the query without escaping, through a new
                // HttpClient on _innerHandler.
                var response = await GetAsyncWithoutToken<FlagStatusResultWrapperResponse>("/mobile-features?appSpec=" + appSpecPayload);
                // Returns null, not an empty list, when the wrapper or either level of items is
                // missing. An empty Items list is returned as it is.
                if (response != null && response.Item != null && response.Item.Items != null)
                {
                    // Logs only the first item's Appspec; an empty list logs it as empty.
                    StructuredLogger.Debug($"GetFlagStatusResult Api client "+response.Item.Items.FirstOrDefault()?.Appspec);
                    // ToList returns a new list, so changes by the caller do not reach the
                    // response object.
                    return response.Item.Items.ToList();
                }
                
            }
            catch(Exception ex)
            {
                StructuredLogger.Warn($"Error in GetFlagStatusResult Api client {ex}");
            }
            return null;
        }

        public async Task<LatestAppVersion> GetLatestAppVersion(MobileAppVersionPayload mobileVersionPayLoad)
        {
            try { 
                // An absolute URI is built from ObroriaApiBaseUrl, so the relative-path helpers
                // are not used. Any exception, or a null response, yields null.
                var uri = new UriBuilderCreator().Create(_appConfig.ObroriaApiBaseUrl() + "/check-version").Build();

                // Returns null when the response itself is null; the _innerHandler client is used,
                // as with the other calls made before login.
                var response = await _apiClient.PostUriAsync<LatestAppVersion>(uri, mobileVersionPayLoad, cancellationToken: CancellationToken.None, new HttpClient(_innerHandler));
                return response?.Result.Value;
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"Error fetching {nameof(LatestAppVersion)} in {nameof(GetLatestAppVersion)} {ex}");
            }
            return null;
        }


        public async Task<bool> GetAcceptedTermsAndConditionsStatus()
        {
            var result = await GetAsync<AcceptTermsAndConditionsResponse>($"/users/self/terms");
            // Exact, case-sensitive comparison: only a Status of "Success" counts as accepted.
            return result.Status == "Success";
        }

        public Task<ThingsCapabilitiesResponse> GetThingsCapabilities()
        {
            var response = new ThingsCapabilitiesResponse();
            response.Things = new ThingsCapabilitiesResponse.ThingCapabilities[0];
            return Task.FromResult(response);
        }

        #region  	NEW API Path
        private Uri MobileApiV3Url
        {
            get
            {
                var apiStage = _appConfig.GetApiStage();
                var apiBaseUrl = _appConfig.GetMobileApiV3Url();
                if (string.IsNullOrEmpty(apiBaseUrl))
                    throw new Exception("Missing MobileApiV3Url config setting");
                if (string.IsNullOrEmpty(apiStage))
                    throw new Exception("Missing ApiStage config setting");
                return new Uri(new Uri(apiBaseUrl), apiStage);
            }
        }

        private async Task<TResponse> GetAsyncV3<TResponse>(string path) where TResponse : class
        {
            var uri = new Uri(MobileApiV3Url + path);
            var response = await _apiClient.GetUriAsync<TResponse>(uri);
            if (!response.IsSuccess || !response.Result.IsSome)
            {
                return null;
            }

            return response.Result.Value;
        }

        #endregion //NEW API Path

        /// <summary>
        /// The country code goes into the query as it is, e.g. "DE" gives
        /// "/international-countries/stores?countryCode=DE".
        /// </summary>
        public Task<PurchaseLocationsResult> GetAvailablePurchaseLocations(string country)
        {
            return GetAsync<PurchaseLocationsResult>($"/international-countries/stores?countryCode={country}");
        }

        public async Task<bool> SendConsumerCareData(CustomerCareEmailPayload customerCareEmailPayload)
        {
            // Unit is the empty Reactive type used because the response body is not read; only
            // IsSuccess is returned.
            var result = await PostAsync<Unit>($"/users/self/send-incident", customerCareEmailPayload);

            return result.IsSuccess;
        }

        /// <summary>
        /// Example: ("DE", "de") gives
        /// "/international-countries/languages?countryCode=DE&amp;languageCode=de"; an empty
        /// languageIso drops the languageCode parameter.
        /// </summary>
        public Task<SupportedContactLanguageResult> GetPhoneSupportInformation(string countryIso, string languageIso)
        {
            var relativeUrl = $"/international-countries/languages?countryCode={countryIso}";
            if (!string.IsNullOrEmpty(languageIso))
            {
                relativeUrl = $"{relativeUrl}&languageCode={languageIso}";
            }


            return GetAsync<SupportedContactLanguageResult>(relativeUrl);
        }

        public Task<bool> UpdateUserConfig(string thingName, DurableUserConfigRequest userConfig)
        { 
            // The Task is returned without awaiting, so a failure surfaces to the caller when it
            // awaits.
            var result = PatchAsync($"/things/{thingName}/userConfig", userConfig);
            return result;
        }

        public Task<List<ThingRaw>> GetThingsForUser()
        {
            return GetAsync<List<ThingRaw>>("/things");
        }

        /// <summary>
        /// Dictionary keys come from the response and are not checked here.
        /// </summary>
        public Task<Dictionary<string, DeviceUsage>> GetConsumableUsageForThing(string thingName)
        {
            return GetAsync<Dictionary<string, DeviceUsage>>($"/things/{thingName}/usage");
        }

        public Task<ApiClientResult<FirmwareUpdateResponse>> GetFirmwareUpdateResponse(FirmwareUpdateRequest requestPayload,string thingName)
        {
            // Firmware and language updates post to the same "/firmware/update/{thingName}" path
            // and differ only in the request payload type.
            return PostAsync<FirmwareUpdateResponse>($"/firmware/update/{thingName}", requestPayload);
        }

        public Task<ApiClientResult<FirmwareUpdateResponse>> GetLanguageUpdateResponse(LanguageUpdateRequest requestPayload, string thingName)
        {
            return PostAsync<FirmwareUpdateResponse>($"/firmware/update/{thingName}", requestPayload);
        }

        public Task<FirmwareUpdateStatusResponse> GetFirmwareUpdateStatus(string thingName)
        {
            // GET on the same path that the two update methods POST to, which reads the status
            // back.
            return GetAsync<FirmwareUpdateStatusResponse>($"/firmware/update/{thingName}");
        }

        public Task<string[]> GetAvailableRobotLanguages(string sku)
        {
            // Returns the array from the response with no null or empty check.
            return GetAsync<string[]>($"/firmware/available-language-packs?sku={sku}");
        }
    }
}
