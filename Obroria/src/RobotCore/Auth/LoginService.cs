/*
 * Runs email and password sign-in and decides which state the app moves to next. ObroriaLogin
 * reads localized error texts and logs in through the authentication service. It then treats
 * readable stored credentials as success: it resets strings to the preferred language and hands
 * off to ProcessLogin, or else shows an error alert and tracks analytics. ProcessLogin dispatches
 * LoginSuccess only when terms are accepted and the region is not null; otherwise it asks for
 * terms acceptance. After either result it registers for push notifications.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Initialization;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Exceptions;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Startup;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;
using Obroria.Utils;
using StructuredLogging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using World = StructuredLogging.StructuredLogger;
// ReSharper disable UnusedMember.Global

namespace Obroria.RobotCore.Auth
{
    public class LoginService : ILoginService
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IObroriaApi _obroriaApi;
        private readonly IAuthenticationService _authService;
        private readonly IConnectivityService _connectivityService;
        private readonly ICredentialsService _credentialsService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IStringProvider _stringProvider;
        private readonly IPushNotificationRegistrationService _pushNotificationRegistrationService;
        private readonly IUserService _userService;
        private readonly ICultureService _cultureService;
        private readonly ISupportedLanguageRepository _supportedLanguageRepository;

        public LoginService(IAppStoreForSagas appStoreForSagas, IObroriaApi obroriaApi,
            IAuthenticationService authService, IConnectivityService connectivityService,
            ICredentialsService credentialsService, IAnalyticsService analyticsService,
            IStringProvider stringProvider, IPushNotificationRegistrationService pushNotificationRegistrationService,
            IUserService userService, ICultureService cultureService, ISupportedLanguageRepository supportedLanguageRepository)
        {
            _appStoreForSagas = appStoreForSagas;
            _obroriaApi = obroriaApi;
            _authService = authService;
            _connectivityService = connectivityService;
            _credentialsService = credentialsService;
            _analyticsService = analyticsService;
            _stringProvider = stringProvider;
            _pushNotificationRegistrationService = pushNotificationRegistrationService;
            _userService = userService;
            _cultureService = cultureService;
            _supportedLanguageRepository = supportedLanguageRepository;
        }

        public async Task ObroriaLogin(string email, string password)
        {
            var errorTitle = string.Empty;
            var signInErrorMessage = string.Empty;
            var noInternetErrorMessage = string.Empty;
            // Connectivity is sampled once, before the attempt, and decides both the alert text
            // and whether analytics are sent.
            var isConnected = _connectivityService.IsNetworkConnected();
            try
            {
                // The texts are read inside the try, so if a lookup throws, the catch below uses
                // whatever texts were already set, which may still be empty.
                errorTitle = _stringProvider.GetString("error_dialog_title");
                signInErrorMessage = _stringProvider.GetString("sign_in_general_error_message");
                noInternetErrorMessage = _stringProvider.GetString("device_connection_error_reason2");
                var result = await _authService.LoginAsync(email, password);
                // Success is judged by whether credentials can be read back from storage, not by
                // the returned result.
                var authInfo = _credentialsService.GetAuthInfo();

                if (authInfo.IsSome)
                {
                    // The language reset runs only when a non-empty access token was read;
                    // ProcessLogin runs either way.
                    if (!string.IsNullOrEmpty(authInfo.Value?.AccessToken))
                    {
                        var supportedLanguage = await GetPreferredLanguage();
                        await _stringProvider.Reset(supportedLanguage, false);
                    }

                    await ProcessLogin(authInfo);                 
                }
                else
                {
                    // Analytics are sent only when online, but the error alert below is dispatched
                    // in every failure case.
                    if (isConnected)
                    {
                        // A 403 status in LoginAsync's failure result is treated as a locked-out
                        // account, with its own title and message replacing the general ones.
                        if (result.ErrorMessage.StatusCode == 403)
                        {
                            errorTitle = _stringProvider.GetString("error_dialog_locked_out_title");
                            signInErrorMessage = _stringProvider.GetString("sign_in_locked_out_error_message");
                            _analyticsService.TrackError(new LogInException(signInErrorMessage), new Dictionary<string, string> { { AnalyticsConstants.Auth.ObroriaLogInPage, AnalyticsConstants.Auth.LogInErrorLockedOut } });
                            _analyticsService.TrackEvent(AnalyticsConstants.Auth.ObroriaLogInPage, AnalyticsConstants.Auth.LogInErrorLockedOut, "Error", signInErrorMessage);
                        }
                        else
                        {
                            _analyticsService.TrackError(new LogInException(signInErrorMessage), new Dictionary<string, string> { { AnalyticsConstants.Auth.ObroriaLogInPage, AnalyticsConstants.Auth.LogInError } });
                            _analyticsService.TrackEvent(AnalyticsConstants.Auth.ObroriaLogInPage, AnalyticsConstants.Auth.LogInError, "Error", signInErrorMessage);
                        }
                    }

                    _appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle, signInErrorMessage));
                }
            }
            catch (Exception ex)
            {
                // Offline, the alert body is the no-internet text; online, it repeats the error
                // title.
                var errorMessage = !isConnected ? noInternetErrorMessage : errorTitle;
                World.Debug($"The log-in attempt failed: {ex}");
                _appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle, errorMessage));
                if (isConnected)
                {
                    // The stack trace takes the place of a message, both in the tracked exception
                    // and in the event text.
                    _analyticsService.TrackError(new LogInException(ex.StackTrace), new Dictionary<string, string> { { AnalyticsConstants.Auth.ObroriaLogInPage, AnalyticsConstants.Auth.LogInError } });
                    _analyticsService.TrackEvent(AnalyticsConstants.Auth.ObroriaLogInPage, AnalyticsConstants.Auth.LogInError, "Error", ex.StackTrace);
                }
            }
        }

        public async Task ProcessLogin(Option<AuthInfo> authInfo)
        {
            // None means no credentials could be read, so the app is sent back to authentication.
            if (!authInfo.IsSome)
            {
                _appStoreForSagas.Dispatch(new InitializationAuthenticationRequired());
            }
            else
            {
                _stringProvider.FetchLatestStrings();

                // These defaults decide the result when a lookup throws. Example: if the terms
                // lookup succeeds with true and GetUserRegion throws, region stays empty, which is
                // not null, so LoginSuccess is dispatched.
                var hasUserAcceptedTermsAndConditions = true;
                var region = string.Empty;

                try
                {
                    hasUserAcceptedTermsAndConditions = await _obroriaApi.GetAcceptedTermsAndConditionsStatus();
                    region = await _userService.GetUserRegion();
                }
                catch (Exception ex)
                {
                    World.Error($"Error retrieving user's terms and condition acceptance status: {ex}");
                    _analyticsService.TrackError(new LogInTermsAcceptanceStatusException(ex?.StackTrace), new Dictionary<string, string> { { AnalyticsConstants.Auth.LoggingInProcess, AnalyticsConstants.Auth.TermsAcceptanceStatusError } });
                }

                // Only a null region blocks success; an empty region passes.
                if (hasUserAcceptedTermsAndConditions && region != null)
                {
                    _appStoreForSagas.Dispatch(new LoginSuccess());
                }
                else
                {
                    _appStoreForSagas.Dispatch(new InitializationPendingTermsAndConditionAcceptance());
                }

                // Registers the push notification
                await _pushNotificationRegistrationService.RegisterForPushNotifications();
            }
        }

        /// <summary>
        /// Gets the user's preferred language from cloud, if it exists.
        /// Otherwise, select it based on phone culture.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task<SupportedLanguage> GetPreferredLanguage()
        {
            // UserData may return null, and then the device language is used.
            var userData = await _userService.UserData();

            if (userData?.LanguagePreference != null)
            {
                return userData.LanguagePreference;
            }

            // The device language is passed to the repository, which returns a matching supported
            // language or its default.
            var phoneLang = _cultureService.GetDeviceLanguage();
            return await _supportedLanguageRepository.GetLanguageOrDefault(phoneLang);
        }
    }
}
