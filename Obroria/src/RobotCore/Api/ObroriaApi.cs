/*
 * Implements IObroriaApi on top of IObroriaApiClient, which makes every remote call. ObroriaApi
 * holds only its two constructor arguments and sends no HTTP requests itself. Each method makes
 * exactly one client call and returns that task or its awaited result. Nothing is caught, retried
 * or validated here, so exceptions reach callers unchanged. Null results also pass through, except
 * in GetUserId, which maps a null token result to a null id. Arguments are turned into client
 * values in only three ways: a SupportedLanguage is reduced to its Name, DateTime values are
 * converted through DateUtils, and loose strings or flags are packed into request objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Applications;
using Obroria.Internationalization.Models;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Time;
using Obroria.RobotCore.Ui;
using Obroria.Status.Models;
using Obroria.Ui.Account;
using Obroria.Utils;
using StructuredLogging;
using AlexaSkillInfoResult = Obroria.RobotCore.Api.Client.Models.AlexaSkillInfoResult;
using AlexaSkillStatusResult = Obroria.RobotCore.Api.Client.Models.AlexaSkillStatusResult;

namespace Obroria.RobotCore.Api
{
    /// <summary>
    /// Thin facade over IObroriaApiClient. Most members forward their arguments unchanged. The
    /// rest only wrap plain arguments into request payloads, or convert a language or dates, before
    /// forwarding. Results and failures come back from the client as they are.
    /// </summary>
    public class ObroriaApi : IObroriaApi
    {
        private readonly IClock _clock;
        private readonly IObroriaApiClient _obroriaApiClient;

        /// <summary>
        /// Both dependencies are stored without null checks. A null client fails only when a method
        /// is first called on it.
        /// </summary>
        public ObroriaApi(IClock clock, IObroriaApiClient obroriaApiClient)
        {
            _clock = clock;
            _obroriaApiClient = obroriaApiClient;
        }


        public Task<ProductCleanHistoryResult> GetProductCleanHistory(string thingNames, DateTime startDate, DateTime endDate)
        {
            // Both bounds go through DateUtils.ConvertDateTimeToMilliseconds with the flag false
            // before forwarding. The command and Crosswave cycle queries below take int bounds
            // instead and pass them on without conversion.
            var formattedStartDate = DateUtils.ConvertDateTimeToMilliseconds(startDate, false);
            var formattedEndDate = DateUtils.ConvertDateTimeToMilliseconds(endDate, false);

            return _obroriaApiClient.GetProductCleanHistory(thingNames, formattedStartDate, formattedEndDate);
        }

        /// <summary>
        /// The int bounds are forwarded as given. Callers must already supply them in whatever unit
        /// the client expects.
        /// </summary>
        public Task<RobotCommandHistoryResult> GetProductCommands(string thingNames, int startDate, int endDate)
        {
            return _obroriaApiClient.GetProductCommands(thingNames, startDate, endDate);
        }

        public Task<CrosswaveCleanCyclesResult> GetCrosswaveCleanCycles(string thingNames, int startDate, int endDate)
        {
            return _obroriaApiClient.GetCrosswaveCleanCycles(thingNames, startDate, endDate);
        }

        public async Task<ProductsGetLifetimesResult> GetProductLifetimeData(string thingNames)
        {
            // The result is awaited and returned unchanged. This behaves the same as returning the
            // client's task directly.
            ProductsGetLifetimesResult result = await _obroriaApiClient.GetProductLifetimeData(thingNames);
            return result;
        }

        public Task<List<PairingSessionResponse>> GetPairingSessionsForThing(string thingName, string pairingToken, CancellationToken cancellationToken)
        {
            return _obroriaApiClient.GetPairingSessionsForThing(thingName, pairingToken, cancellationToken);
        }

        public Task<ApiClientResult<LanguageTranslation>> GetLanguageStrings(SupportedLanguage supportedLanguage, string version = "")
        {
            // Only the language's Name reaches the client. When the caller omits version, the
            // empty string default is forwarded as it is.
            return _obroriaApiClient.GetLanguageStrings(supportedLanguage.Name, version);
        }

        public async Task<ApiClientResult<LogInResult>> LogInAsync(string email, string password)
        {

            // The email address is sent as the payload's Username. No other fields are set.
            var payload = new LogInPayload.User
            {
                Username = email,
                Password = password
            };

            var response = await _obroriaApiClient.LogIn(payload);

            return response;
        }

        public async Task<ApiClientResult<LogOutResult>> LogOutAsync(string refreshToken, string accessToken)
        {
            // The parameter order (refresh token first) differs from the order of the payload
            // fields. The fields are assigned by name, so swapped arguments at the call site would
            // not be caught here.
            var payload = new LogOutPayload.Root
            {
                AccessToken = accessToken,
                RefreshToken = refreshToken,
            };

            var response = await _obroriaApiClient.LogOut(payload);

            return response;
        }

        public async Task<string> GetUserId()
        {
            var tokens = await _obroriaApiClient.GetUserId();
            // A null token result yields a null id rather than an exception. A non-null result
            // returns its UserId, which may itself be null.
            return tokens != null ? tokens.UserId : null;
        }

        public async Task<TermsAndConditionRegionPayload> GetUserTandCRegion(string userId)
        {

            TermsAndConditionRegionPayload result = await _obroriaApiClient.GetUserTandCRegion(userId);
            return result;

        }

        public async Task<ApiClientResult<LogInResult>> RefreshAccessToken(string refreshToken)
        {
            // A refresh returns the same ApiClientResult<LogInResult> type as LogInAsync, so
            // callers can handle both results the same way.
            var payload = new RefreshAccessTokenPayload
            {
                RefreshToken = refreshToken
            };

            var response = await _obroriaApiClient.RefreshAccessToken(payload);

            return response;
        }

        public async Task<MqttUrlResult> GetMqttSignedUrl(CancellationToken cancellationToken)
        {
            MqttUrlResult r = await _obroriaApiClient.GetMqttSignedUrl(cancellationToken);
            // The trace records only whether SignedUrl is non-empty. The signed URL itself is not
            // written to the log.
            StructuredLogger.Trace($"ObroriaApi.GetMqttSignedUrl hasUrl={!string.IsNullOrEmpty(r.SignedUrl)}");
            return r;
        }

        public async Task<GetTermsAndConditionsResponse> GetTermsAndConditions(string country, string language)
        {
            return await _obroriaApiClient.GetTermsAndConditions(country, language);
        }

        public async Task<bool> AcceptTermsAndConditions(string termsAndConditionsId)
        {
            return await _obroriaApiClient.AcceptTermsAndConditions(termsAndConditionsId);
        }

        public async Task<GetFirmwareInfoByNameResponse> GetFirmwareByName(string firmwareName)
        {
            return await _obroriaApiClient.GetFirmwareByName(firmwareName);
        }

        public async Task<ApiClientResult<LogInResult>> CreateAccount(CreateAccountPayload payload)
        {
            var response = await _obroriaApiClient.CreateAccount(payload);
            return response;
        }

        public async Task<bool> SaveUser(UserDataRaw payload)
        {
            return await _obroriaApiClient.SaveUser(payload);
        }

        public async Task<bool> SaveContactProfile(ContactProfileRaw payload)
        {
            return await _obroriaApiClient.SaveContactProfile(payload);
        }

        public async Task<bool> SaveLanguagePreference(SupportedLanguage language, CancellationToken cancellationToken= default(CancellationToken))
        {
            // The request is built from the language's Name only. The optional token defaults to
            // none, so callers that omit it cannot cancel the call.
            var payload = new SaveLanguagePreferenceRequest(language.Name);
            return await _obroriaApiClient.SaveLanguagePreference(payload, cancellationToken);
        }

        public Task<bool> SaveProductSummaryCardPreferences(Dictionary<ProductFamily, ProductSummaryCardRaw> payload)
        {
            return _obroriaApiClient.SaveProductSummaryCardPreferences(payload);
        }

        /// <summary>
        /// Awaits and returns the client's non-generic ApiClientResult. Any status or error
        /// information it carries reaches the caller untouched.
        /// </summary>
        public async Task<ApiClientResult> SaveUserFeedback(UserFeedbackPayload payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await _obroriaApiClient.SaveUserFeedback(payload, cancellationToken);
        }

        /// <summary>
        /// robotUpdates is forwarded as an untyped object. Its shape is decided entirely by the
        /// client and the server.
        /// </summary>
        public Task<bool> UpdateRobot(object robotUpdates, string thingId)
        {
            return _obroriaApiClient.UpdateRobot(robotUpdates, thingId);
        }

        public Task<bool> DeleteRobot(string thingName, bool isFactoryReset)
        {
            // Only IsFactoryReset is set on the request. The robot is identified by thingName,
            // which the client receives as its second argument after the request.
            return _obroriaApiClient.DeleteRobot(
                new DeleteRobotRequest
                {
                    IsFactoryReset = isFactoryReset
                }, thingName);
        }

        public Task<ApiClientResult> RegisterProduct(RegisterProductPayload payload)
        {
            return _obroriaApiClient.RegisterProduct(payload);
        }

        public Task<GetProductRegistrationInfoResponse> GetProductRegistrationInfo(CancellationToken cancellationToken)
        {
            return _obroriaApiClient.GetProductRegistrationInfo(cancellationToken);
        }

        public Task<GetContentResult> GetLatestContent(SupportedLanguage language, string country, CancellationToken cancellationToken = default(CancellationToken))
        {
            // As with GetLanguageStrings, only the language's Name is sent, together with the
            // unchanged country.
            return _obroriaApiClient.GetLatestContent(language.Name, country, cancellationToken);
        }

        public async Task<bool> DeleteSchedule(string thingId, string scheduleId)
        {
            return await _obroriaApiClient.DeleteSchedule(thingId, scheduleId);
        }

        public Task<ApiClientResult<Stream>> GetUserGuide(string userGuideUrl)
        {
            return _obroriaApiClient.GetUserGuide(userGuideUrl);
        }

        public async Task<ProductDetailsResult> GetProductDetails(string modelNumber, string region)
        {
            return await _obroriaApiClient.GetProductDetails(modelNumber, region);
        }

        public async Task<UserDataRaw> GetUserData()
        {
            return await _obroriaApiClient.GetUserData();
        }

        public async Task<bool> DeleteUserData()
        {
            return await _obroriaApiClient.DeleteUserData();
        }

        public async Task<ApiClientResult<ContactProfileRaw>> GetContactProfile()
        {
            return await _obroriaApiClient.GetContactProfile();
        }

        public async Task<ApiClientResult<string>> SendPasswordResetLink(string email)
        {
            // The payload carries only the email address. The client's ApiClientResult<string> is
            // returned as it is.
            var payload = new ForgotPasswordRequest
            {
                Email = email,
            };

            var result = await _obroriaApiClient.SendPasswordResetLink(payload);

            return result;
        }

        public async Task<ApiClientResult<string>> ChangePassword(string password, string newPassword, string username, string userId)
        {
            // The arguments arrive as password, newPassword, username, but the payload is filled
            // by field name. userId is not part of the payload and is passed to the client
            // separately.
            var payload = new ChangePasswordRequest
            {
                UserName = username,
                Password = password,
                NewPassword = newPassword
            };

            var result = await _obroriaApiClient.ChangePassword(payload, userId);

            return result;
        }

        public async Task<bool> SetNotificationPreferences(NotificationPreferences payload)
        {
            return await _obroriaApiClient.SetNotificationPreferences(payload);
        }

        public Task<bool> RegisterForPushNotifications(string platform, string pushNotificationToken, bool isDev)
        {
            return _obroriaApiClient.RegisterForPushNotifications(platform, pushNotificationToken, isDev);
        }

        public void SetHttpHandler(HttpMessageHandler handler)
        {
            // The handler goes straight to the client, and ObroriaApi keeps no reference to it.
            // The effect on requests already in flight depends on the client.
            _obroriaApiClient.SetHttpMessageHandler(handler);
        }

        public Task<bool> LogBatch(Stream logs)
        {
            // The log stream is handed over without being read or disposed here. The caller keeps
            // ownership of the stream.
            return _obroriaApiClient.LogBatch(logs);
        }

        public Task<DebugLogResult> LogMobileFiles(string[] files, CancellationToken cancellationToken)
        {
            // The file paths and the cancellation token are forwarded unchanged. Mobile and robot
            // logs differ only in which client method receives them.
            return _obroriaApiClient.LogMobileFiles(files, cancellationToken);
        }

        public Task<DebugLogResult> LogRobotFiles(string[] files, CancellationToken cancellationToken)
        {
            return _obroriaApiClient.LogRobotFiles(files, cancellationToken);
        }

        public Task<AlexaSkillStatusResult> GetAlexaSkillStatus()
        {
            return _obroriaApiClient.GetAlexaSkillStatus();
        }

        public Task<AlexaSkillInfoResult> GetAlexaSkillInfo()
        {
            return _obroriaApiClient.GetAlexaSkillInfo();
        }

        public Task<ApiClientResult<ReplenishableThingsRegistrationResponse>> RegisterForReplenishment(ReplenishableThingPayload payload)
        {
            // Registration takes a payload that the caller has already built. Deregistration, by
            // contrast, builds a payload of the same type from a thing id.
            return _obroriaApiClient.RegisterForReplenishment(payload);
        }

        public Task<ReplenishableThingsResponse> GetReplenishableThings()
        {
            return _obroriaApiClient.GetReplenishableThings();
        }

        public Task<bool> DeregisterForReplenishment(string thingId)
        {
            // Only ThingId is set, so every other field of ReplenishableThingPayload keeps its
            // default in the request.
            var payload = new ReplenishableThingPayload
            {
                ThingId = thingId
            };
            return _obroriaApiClient.DeregisterForReplenishment(payload);
        }

        public Task<bool> UpdateOnHandInventory(string thingId, decimal onHandInventory)
        {
            // The decimal inventory value is forwarded unrounded together with the thing id.
            return _obroriaApiClient.UpdateOnHandInventory(thingId, onHandInventory);
        }

        public async Task<List<DurableNotification>> GetDurableNotifications(CancellationToken cancellationToken)
        {
            return await _obroriaApiClient.GetDurableNotifications(cancellationToken);
        }

        public Task<bool> UpdateDurableNotification(UpdateNotificationBody messageUpdate)
        {
            // The interface name UpdateDurableNotification maps onto the client method
            // UpdateDurableMessage. The body is passed through unchanged.
            return _obroriaApiClient.UpdateDurableMessage(messageUpdate);
        }

        public Task<List<FeatureStatusFlag>> GetFeatureFlagStatusResult(string appSpec)
        {
            // appSpec is forwarded as given. The returned list of flags is not filtered or cached
            // here.
            return _obroriaApiClient.GetFeatureFlagStatusResult(appSpec);
        }

        public Task<bool> GetAcceptedTermsAndConditionsStatus()
        {
            return _obroriaApiClient.GetAcceptedTermsAndConditionsStatus();
        }

        public Task<SupportedLanguagesResponse> GetSupportedLanguages(CancellationToken cancellationToken = default(CancellationToken))
        {
            return _obroriaApiClient.GetSupportedLanguages(cancellationToken);
        }

        public Task<PurchaseLocationsResult> GetAvailablePurchaseLocations(string country)
        {
            return _obroriaApiClient.GetAvailablePurchaseLocations(country);
        }

        public Task<bool> SendConsumerCareData(CustomerCareEmailPayload customerCareEmailPayload)
        {
            return _obroriaApiClient.SendConsumerCareData(customerCareEmailPayload);
        }

        public Task<SupportedContactLanguageResult> GetPhoneSupportInformation(string countryIso, string languageIso)
        {
            return _obroriaApiClient.GetPhoneSupportInformation(countryIso, languageIso);
        }

        public Task<Dictionary<string, DeviceUsage>> GetConsumableUsageForThing(string thingName)
        {
            return _obroriaApiClient.GetConsumableUsageForThing(thingName);
        }

        public Task<ApiClientResult<FirmwareUpdateResponse>> GetFirmwareUpdateResponse(FirmwareUpdateRequest requestPayload, string thingName)
        {
            // The firmware and language update requests share the response type
            // FirmwareUpdateResponse. Both target a robot by thingName.
            return _obroriaApiClient.GetFirmwareUpdateResponse(requestPayload, thingName);
        }

        public Task<ApiClientResult<FirmwareUpdateResponse>> GetLanguageUpdateResponse(LanguageUpdateRequest requestPayload, string thingName)
        {
            return _obroriaApiClient.GetLanguageUpdateResponse(requestPayload, thingName);
        }

        public Task<FirmwareUpdateStatusResponse> GetFirmwareUpdateStatus(string thingName)
        {
            return _obroriaApiClient.GetFirmwareUpdateStatus(thingName);
        }

        public Task<string[]> GetAvailableRobotLanguages(string sku)
        {
            return _obroriaApiClient.GetAvailableRobotLanguages(sku);
        }

        public Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, string locale)
        {
            // This interface method has no cancellation parameter. It passes
            // default(CancellationToken), so the request cannot be cancelled through this path.
            return _obroriaApiClient.GetLatestFirmwareInfo(sku, fwType, locale, default(CancellationToken));
        }
    }
}
