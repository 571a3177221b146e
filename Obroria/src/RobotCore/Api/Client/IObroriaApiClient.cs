/*
 * Lists the cloud calls for accounts, pairing, firmware, product history, replenishment,
 * notifications, content and logs. Results come in four shapes: an ApiClientResult wrapper
 * carrying a typed body, a bare model, a bool, or a plain Task with nothing to inspect. Some calls
 * take a CancellationToken with a default, some require one and many take none, so callers can
 * cancel only where the signature allows it. Devices are named by thingId in some calls and by
 * thingName in others, and the two are passed as separate strings.
 */
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using System.Threading;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using Obroria.Ui.Account;
using Obroria.Internationalization.Models;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Obroria.Status.Models;

namespace Obroria.RobotCore.Api.Client
{
    public interface IObroriaApiClient
    {
        /// <summary>
        /// LogIn, RefreshAccessToken and CreateAccount all return
        /// ApiClientResult&lt;LogInResult&gt;, so code that stores tokens can handle the three
        /// results the same way.
        /// </summary>
        Task<ApiClientResult<LogInResult>> LogIn(LogInPayload.User payload);
        Task<ApiClientResult<LogOutResult>> LogOut(LogOutPayload.Root payload);
        Task<ApiClientResult<LogInResult>> RefreshAccessToken(RefreshAccessTokenPayload payload);
        /// <summary>
        /// The robot is keyed by thingId here but by thingName in DeleteRobot, so callers need both
        /// identifiers at hand.
        /// </summary>
        Task<bool> UpdateRobot(object robotUpdates, string thingId);
        Task<bool> DeleteRobot(DeleteRobotRequest request, string thingName);

        /// <summary>
        /// Unlike most calls here, the token has no default, so every caller must pass one.
        /// </summary>
        Task<MqttUrlResult> GetMqttSignedUrl(CancellationToken cancellationToken);

        Task<List<PairingSessionResponse>> GetPairingSessionsForThing(string thingName, string pairingToken, CancellationToken cancellationToken=default(CancellationToken));
        Task<ApiClientResult<LanguageTranslation>> GetLanguageStrings(string languageCode, string version);
        /// <summary>
        /// Returns an AuthToken rather than a plain identifier string.
        /// </summary>
        Task<AuthToken> GetUserId();
        /// <summary>
        /// Returns a plain Task, so success yields no value to check, and any failure that reaches
        /// the caller does so as a faulted task.
        /// </summary>
        Task CreatePairingSession(CreatePairingSessionPayload payload);
        Task<ApiClientResult<LogInResult>> CreateAccount(CreateAccountPayload payload);
        Task<GetTermsAndConditionsResponse> GetTermsAndConditions(string country, string language);
        Task<bool> AcceptTermsAndConditions(string termsAndConditionsId);
        Task<bool> GetAcceptedTermsAndConditionsStatus();
        Task<bool> SaveUser(UserDataRaw payload);
        Task<bool> SaveContactProfile(ContactProfileRaw payload);
        Task<bool> SaveLanguagePreference(SaveLanguagePreferenceRequest payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<ApiClientResult> SaveUserFeedback(UserFeedbackPayload payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<GetContentResult> GetLatestContent(string language, string country, CancellationToken cancellationToken);
        Task<List<ThingRaw>> GetThingsForUser();

        Task<ApiClientResult<GetTokenForRobotResponse>> GetTokenForRobot(GetTokenForRobotRequest payload, CancellationToken cancellationToken);

        Task<ApiClientResult> RegisterProduct(RegisterProductPayload payload);

        Task <GetProductRegistrationInfoResponse> GetProductRegistrationInfo(CancellationToken cancellationToken);
        /// <summary>
        /// mobileVersion defaults to null and the token to default, so GetFirmwareInfo(thingName)
        /// is a valid call; GetFirmwareInfoForSku below requires all three arguments.
        /// </summary>
        Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfo(string thingName, string mobileVersion = null, CancellationToken cancellationToken = default);
        Task<GetFirmwareInfoFromCloudResponse> GetFirmwareInfoForSku(string sku, string mobileVersion, CancellationToken cancellationToken);
        Task<FirmwareUpdatesResponse> GetFirmwareUpdates(FirmwareUpdatesRequest firmwareUpdatesRequest, CancellationToken cancellationToken = default);
        Task<GetFirmwareInfoByNameResponse> GetFirmwareByName(string firmwareName);
        Task<bool> SaveProductSummaryCardPreferences(Dictionary<ProductFamily, ProductSummaryCardRaw> payload);

        Task<bool> DeleteSchedule(string thingId, string scheduleId);

        Task<ApiClientResult<System.IO.Stream>> GetUserGuide(string userGuideUrl);

        Task<ProductDetailsResult> GetProductDetails(string modelNumber, string region);

        /// <summary>
        /// The range is passed as two double values rather than DateTime, so callers must convert
        /// dates to a numeric form before calling, and the same holds for the three history calls
        /// below. This call takes thingNames, while GetProductSessionHistory takes a single
        /// thingName.
        /// </summary>
        Task<CrosswaveCleanCyclesResult> GetCrosswaveCleanCycles(string thingNames, double startDate, double endDate);

        Task<ProductCleanHistoryResult> GetProductCleanHistory(string thingNames, double startDate, double endDate);
        Task<ProductSessionHistoryResult> GetProductSessionHistory(string thingName, double startDate, double endDate);
        Task<RobotCommandHistoryResult> GetProductCommands(string thingNames, double startDate, double endDate);
        Task<ProductsGetLifetimesResult> GetProductLifetimeData(string thingNames);

        Task<UserDataRaw> GetUserData();

        Task<bool> DeleteUserData();
        Task<ApiClientResult<ContactProfileRaw>> GetContactProfile();
        Task<AlexaSkillStatusResult> GetAlexaSkillStatus();
        Task<AlexaSkillInfoResult> GetAlexaSkillInfo();
        Task<ApiClientResult<string>> SendPasswordResetLink(ForgotPasswordRequest payload);
        Task<ApiClientResult<string>> ChangePassword(ChangePasswordRequest payload, string userId);
        Task<bool> SetNotificationPreferences(NotificationPreferences payload);
        Task<bool> RegisterForPushNotifications(string platform, string pushNotificationToken, bool isDev);
        Task<ApiClientResult<ReplenishableThingsRegistrationResponse>> RegisterForReplenishment(ReplenishableThingPayload payload);
        Task <ReplenishableThingsResponse> GetReplenishableThings();
        Task<bool> DeregisterForReplenishment(ReplenishableThingPayload payload);
        Task<bool> UpdateOnHandInventory(string thingId, decimal onHandInventory);
        Task <List<DurableNotification>> GetDurableNotifications(CancellationToken cancellationToken);
        Task <bool> UpdateDurableMessage(UpdateNotificationBody messageUpdate);
        Task<CountriesResult> GetCountriesForTermsAndConditions();
        /// <summary>
        /// The app specification is passed as a string rather than as a model object.
        /// </summary>
        Task<List<FeatureStatusFlag>> GetFeatureFlagStatusResult(string appSpecPayload);
        Task<LatestAppVersion> GetLatestAppVersion(MobileAppVersionPayload mobileVersionPayLoad);
        Task<GetProductDetailsResponse[]> GetProductContent(string region, string language);
        Task <Dictionary<string, PairingProduct>> GetProductsForPairing(string region);
        Task <SupportedLanguagesResponse> GetSupportedLanguages(CancellationToken cancellationToken);
        Task <ThingsCapabilitiesResponse> GetThingsCapabilities();
        Task <PurchaseLocationsResult> GetAvailablePurchaseLocations(string country);

        void SetHttpMessageHandler(HttpMessageHandler handler);

        Task<bool> LogBatch(System.IO.Stream logs);

        /// <summary>
        /// Both log uploads take an array of strings naming the files plus a required token, and
        /// both report through DebugLogResult.
        /// </summary>
        Task<DebugLogResult> LogMobileFiles(string[] files, CancellationToken cancellationToken);

        Task<DebugLogResult> LogRobotFiles(string[] files, CancellationToken cancellationToken);

        Task<bool> SendConsumerCareData(CustomerCareEmailPayload customerCareEmailPayload);

        Task<SupportedContactLanguageResult> GetPhoneSupportInformation(string countryIso, string languageIso);

        Task<bool> UpdateUserConfig(string thingName, DurableUserConfigRequest userConfig);

        Task<TermsAndConditionRegionPayload> GetUserTandCRegion(string userId);

        Task<Dictionary<string, DeviceUsage>> GetConsumableUsageForThing(string thingName);

        /// <summary>
        /// Firmware updates and language updates share FirmwareUpdateResponse as their result type,
        /// so one handler can read either outcome.
        /// </summary>
        Task<ApiClientResult<FirmwareUpdateResponse>> GetFirmwareUpdateResponse(FirmwareUpdateRequest requestPayload,string thingName);

        Task<ApiClientResult<FirmwareUpdateResponse>> GetLanguageUpdateResponse(LanguageUpdateRequest requestPayload, string thingName);

        Task<FirmwareUpdateStatusResponse> GetFirmwareUpdateStatus(string thingName);

        Task<string[]> GetAvailableRobotLanguages(string sku);

        /// <summary>
        /// With three arguments (sku, fwType, token) the compiler picks the overload below; passing
        /// a locale, even null, selects this one.
        /// </summary>
        Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, string locale, CancellationToken cancellationToken);

        Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, CancellationToken cancellationToken);
    }
}
