using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Internationalization.Models;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.Status.Models;
using Obroria.Ui.Account;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Api
{
    /// <summary>
    /// The Obroria API.
    /// </summary>
    public interface IObroriaApi
    {
        /// <summary>
        /// Account calls return ApiClientResult, so callers inspect the result instead of a bool
        /// flag.
        /// </summary>
        Task<ApiClientResult<LogInResult>> LogInAsync(string email, string password);

        /// <summary>
        /// Needs both refreshToke and accessToken, so log out before discarding either.
        /// </summary>
        Task<ApiClientResult<LogOutResult>> LogOutAsync(string refreshToke, string accessToken);

        /// <summary>
        /// Same result type as LogInAsync, so a refresh can be handled like a fresh log-in.
        /// </summary>
        Task<ApiClientResult<LogInResult>> RefreshAccessToken(string refreshToken);

        /// <summary>
        /// Calls API to update robot
        /// </summary>
        /// <param name="robotUpdates">Parameters to update.</param>
        /// <param name="thingId">Name of robot</param>
        /// <returns>Status of job</returns>
        Task<bool> UpdateRobot(object robotUpdates, string thingId);

        /// <summary>
        /// Delete Robot
        /// </summary>
        /// <param name="thingName">The thing name</param>
        /// <param name="deleteHistory">Should the robot's history be deleted?</param>
        /// <returns>Boolean representing success of operation</returns>
        Task<bool> DeleteRobot(string thingName, bool deleteHistory);

        /// <summary>
        /// Gets the MQTT url for connecting.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token for cancellation of the request.</param>
        /// <returns>The MqttUrlResult.</returns>
        Task<MqttUrlResult> GetMqttSignedUrl(CancellationToken cancellationToken);

        Task<ApiClientResult<LanguageTranslation>> GetLanguageStrings(SupportedLanguage supportedLanguage, string version = "");

        Task<GetFirmwareInfoByNameResponse> GetFirmwareByName(string firmwareName);

        /// <summary>
        /// Needs both thingName and pairingToken; cancellation is optional.
        /// </summary>
        Task<List<PairingSessionResponse>> GetPairingSessionsForThing(string thingName, string pairingToken, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Account creation yields the same LogInResult as LogInAsync.
        /// </summary>
        Task<ApiClientResult<LogInResult>> CreateAccount(CreateAccountPayload payload);

        /// <summary>
        /// Terms depend on both country and language.
        /// </summary>
        Task<GetTermsAndConditionsResponse> GetTermsAndConditions(string country, string language);

        Task<bool> AcceptTermsAndConditions(string termsAndConditionsId);

        Task<bool> GetAcceptedTermsAndConditionsStatus();

        Task<bool> SaveUser(UserDataRaw payload);

        Task<bool> SaveContactProfile(ContactProfileRaw payload);

        /// <summary>
        /// Among the save calls, only this one and SaveUserFeedback accept a cancellation token.
        /// </summary>
        Task<bool> SaveLanguagePreference(SupportedLanguage payload, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// One card preference per product family; the dictionary key prevents duplicates.
        /// </summary>
        Task<bool> SaveProductSummaryCardPreferences(Dictionary<ProductFamily, ProductSummaryCardRaw> payload);

        Task<ApiClientResult> SaveUserFeedback(UserFeedbackPayload payload, CancellationToken cancellationToken = default(CancellationToken));

        Task<string> GetUserId();

        /// <summary>
        /// Returns a plain ApiClientResult with no payload. Registration info is read separately.
        /// </summary>
        Task<ApiClientResult> RegisterProduct(RegisterProductPayload payload);
        Task<GetProductRegistrationInfoResponse> GetProductRegistrationInfo(CancellationToken cancellationToken);

        /// <summary>
        /// thingNames is a single string even for several things. Start and end are DateTime here.
        /// </summary>
        Task<ProductCleanHistoryResult> GetProductCleanHistory(string thingNames, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Start and end are int here, unlike DateTime in GetProductCleanHistory, so convert before
        /// calling.
        /// </summary>
        Task<RobotCommandHistoryResult> GetProductCommands(string thingNames, int startDate, int endDate);

        /// <summary>
        /// Same int date range form as GetProductCommands.
        /// </summary>
        Task<CrosswaveCleanCyclesResult> GetCrosswaveCleanCycles(string thingNames, int startDate, int endDate);

        /// <summary>
        /// thingNames is a single string, as in the history calls.
        /// </summary>
        Task<ProductsGetLifetimesResult> GetProductLifetimeData(string thingNames);

        /// <summary>
        /// Content depends on both language and country.
        /// </summary>
        Task<GetContentResult> GetLatestContent(SupportedLanguage language, string country, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete a schedule from the API.
        /// </summary>
        /// <param name="thingId">The name of the robot</param>
        /// <param name="scheduleId">The schedule id of the schedule</param>
        Task<bool> DeleteSchedule(string thingId, string scheduleId);

        /// <summary>
        /// Details are looked up by model number and region together.
        /// </summary>
        Task<ProductDetailsResult> GetProductDetails(string modelNumber, string region);

        /// <summary>
        /// Gets the user guide pdf from the server
        /// </summary>
        /// <param name="userGuideUrl">The full path to the user guide.</param>
        /// <returns>
        /// Returns memory stream containing the user guide pdf.
        /// </returns>
        Task<ApiClientResult<Stream>> GetUserGuide(string userGuideUrl);

        Task<UserDataRaw> GetUserData();

        Task<bool> DeleteUserData();
        
        /// <summary>
        /// Wrapped in ApiClientResult, unlike GetUserData, which returns the raw type.
        /// </summary>
        Task<ApiClientResult<ContactProfileRaw>> GetContactProfile();

        /// <summary>
        /// Returns whether or not a user has already enabled the Alexa skill.
        /// </summary>
        Task<AlexaSkillStatusResult> GetAlexaSkillStatus();

        /// <summary>
        /// Returns the <see cref="AlexaSkillInfoResult"/> containing the skill id and url.
        /// </summary>
        Task<AlexaSkillInfoResult> GetAlexaSkillInfo();

        /// <summary>
        /// Send a link to the user to reset their password
        /// </summary>
        Task<ApiClientResult<string>> SendPasswordResetLink(string email);

        /// <summary>
        /// Change the user's password
        /// </summary>
        Task<ApiClientResult<string>> ChangePassword(string password, string newPassword, string username, string userId);

        /// <summary>
        /// Set the users notification preferences. 
        /// </summary>
        /// <param name="payload">The payload</param>
        Task<bool> SetNotificationPreferences(NotificationPreferences payload);

        /// <summary>
        /// Registers for push notification token.
        /// </summary>
        /// <param name="platform">Mobile device platform</param>
        /// <param name="pushNotificationToken">Push notification token</param>
        /// <param name="isDev">Is the current environment a dev environment</param>
        Task<bool> RegisterForPushNotifications(string platform, string pushNotificationToken, bool isDev);

        /// <summary>
        /// Register to start receiving replenishment updates.
        /// </summary>
        Task<ApiClientResult<ReplenishableThingsRegistrationResponse>> RegisterForReplenishment(ReplenishableThingPayload payload);
        
        /// <summary>
        /// Gets the list of things registered for replenishment.
        /// </summary>
        Task<ReplenishableThingsResponse> GetReplenishableThings();

        /// <summary>
        /// Deregister a thing so it will no longer be updated with replenishment data.
        /// </summary>
        Task<bool> DeregisterForReplenishment(string replenishmentId);

        /// <summary>
        /// Update the on hand inventory for a given thing.
        /// </summary>
        Task<bool> UpdateOnHandInventory(string thingId, decimal onHandInventory);

        /// <summary>
        /// Cancellable, unlike UpdateDurableNotification.
        /// </summary>
        Task<List<DurableNotification>> GetDurableNotifications(CancellationToken cancellationToken);

        Task<bool> UpdateDurableNotification(UpdateNotificationBody messageUpdate);

        /// <summary>
        /// Gets the feature flag status result.
        /// </summary>
        /// <param name="appSpecPayload">
        /// This object is required to be a JSON.Stringified object, and at a minimum,
        /// is required to contain the { mobileOsVersion: number, miscSpec: [string] } keys
        /// with values appropriately filled out. The values in miscSpec are used downstream
        /// via a startsWith check and should be treated similarly upstream.
        /// </param>
        Task<List<FeatureStatusFlag>> GetFeatureFlagStatusResult(string appSpecPayload);
        
        /// <summary>
        /// Gets the supported languages from the API.
        /// </summary>
        Task<SupportedLanguagesResponse> GetSupportedLanguages(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Purchase locations are looked up by country.
        /// </summary>
        Task<PurchaseLocationsResult> GetAvailablePurchaseLocations(string country);

        /// <summary>
        /// Lets callers supply the HttpMessageHandler beneath this API.
        /// </summary>
        void SetHttpHandler(HttpMessageHandler handler);

        Task<bool> LogBatch(Stream logs);

        /// <summary>
        /// Mobile and robot log uploads take file arrays and can be cancelled.
        /// </summary>
        Task<DebugLogResult> LogMobileFiles(string[] files, CancellationToken cancellationToken);

        Task<DebugLogResult> LogRobotFiles(string[] files, CancellationToken cancellationToken);

        Task<bool> SendConsumerCareData(CustomerCareEmailPayload customerCareEmailPayload);

        /// <summary>
        /// Both arguments are ISO codes, one for country and one for language.
        /// </summary>
        Task<SupportedContactLanguageResult> GetPhoneSupportInformation(string countryIso, string languageIso = null);

        /// <summary>
        /// Usage for one thing, keyed by string.
        /// </summary>
        Task<Dictionary<string, DeviceUsage>> GetConsumableUsageForThing(string thingName);

        Task<TermsAndConditionRegionPayload> GetUserTandCRegion(string userId);

        /// <summary>
        /// Firmware and language updates are requested per thing and share a response type.
        /// </summary>
        Task<ApiClientResult<FirmwareUpdateResponse>> GetFirmwareUpdateResponse(FirmwareUpdateRequest requestPayload, string thingName);
        Task<ApiClientResult<FirmwareUpdateResponse>> GetLanguageUpdateResponse(LanguageUpdateRequest requestPayload, string thingName);
        /// <summary>
        /// Update status is fetched separately by thing name.
        /// </summary>
        Task<FirmwareUpdateStatusResponse> GetFirmwareUpdateStatus(string thingName);

        /// <summary>
        /// Gets the available language codes from the API.
        /// </summary>
        Task<string[]> GetAvailableRobotLanguages(string sku);

        /// <summary>
        /// All three inputs are plain strings, including the firmware type.
        /// </summary>
        Task<GetFirmwareInfoFromCloudResponse> GetLatestFirmwareInfo(string sku, string fwType, string locale);
    }
}
