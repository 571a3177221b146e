/*
 * Runs the app's startup sequence. First it clears stored credentials on a first run or when the
 * API stage differs from the one last used. Then it picks a language, resets the string provider
 * with it, and checks for an app update. A forced update stops the sequence there. Otherwise it
 * loads countries and feature statuses, shows the outage modal if flagged, refreshes the token and
 * hands the auth info to the login service. It finishes by deleting robot pairing logs.
 */
using Obroria.AppUpdate;
using Obroria.Auth;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Status;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.RobotCore.User;
using Obroria.Ui.Modals;
using Obroria.Utils;
using StructuredLogging;
using System.Threading;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Startup
{
    public class InitializationService : IAppInitializationService
    {
        readonly IAppStoreForSagas _appStoreForSagas;
        readonly ICredentialsService _credentialsService;
        readonly ICountriesService _countriesService;
        readonly ICountryRepository _countryRepository;
        readonly IAppVersionUpdateService _appVersionUpdateService;
        readonly IAppVersion _appVersionService;
        readonly IStringProvider _stringProvider;
        readonly IUserService _userService;
        readonly IAppConfiguration _appConfiguration;
        readonly IFeatureStatusService _featureStatusService;
        private readonly IPairingLogService _robotPairingLogService;
        readonly ICultureService _cultureService;
        readonly ISupportedLanguageRepository _supportedLanguageRepository;
        readonly ILoginService _loginService;
        readonly IAnalyticsService _analyticsService;
        readonly IModalPresenter _modalPresenter;

        public InitializationService(
            IAppStoreForSagas appStoreForSagas,
            ICredentialsService credentialsService,
            ICountriesService countriesService,
            ICountryRepository countryRepository,
            IAppVersionUpdateService appVersionUpdateService,
            IAppVersion appVersionService,
            IPairingLogService robotPairingLogService,
            ICultureService cultureService,
            ISupportedLanguageRepository supportedLanguageRepository,
            IStringProvider stringProvider,
            IUserService userService,
            IAppConfiguration appConfiguration,
            IFeatureStatusService featureStatusService,
            ILoginService loginService,
            IAnalyticsService analyticsService,
            IModalPresenter modalPresenter)
        {
            _appStoreForSagas = appStoreForSagas;
            _credentialsService = credentialsService;
            _countriesService = countriesService;
            _countryRepository = countryRepository;
            _appVersionUpdateService = appVersionUpdateService;
            _appVersionService = appVersionService;
            _robotPairingLogService = robotPairingLogService;
            _cultureService = cultureService;
            _supportedLanguageRepository = supportedLanguageRepository;
            _stringProvider = stringProvider;
            _userService = userService;
            _appConfiguration = appConfiguration;
            _featureStatusService = featureStatusService;
            _loginService = loginService;
            _analyticsService = analyticsService;
            _modalPresenter = modalPresenter;
        }

        /// <summary>
        /// Returns true only when the update service reports ForceUpdate. The update modal is shown
        /// whenever the version is not the latest, forced or not. A null result yields false, and
        /// any exception is logged and also yields false, so startup carries on.
        /// </summary>
        async Task<bool> AppUpdateCheck()
        {
            try
            {
                var latestAppVesion = await _appVersionUpdateService.CheckAppVersionUpdate();

                // ForceUpdate is read before, and apart from, the IsLatestVersion test, so the
                // returned flag does not depend on whether the modal was shown.
                var isForceUpdate = latestAppVesion?.ForceUpdate ?? false;

                if (latestAppVesion != null && !latestAppVesion.IsLatestVersion)
                {
                    var appUpdateView = new AppUpdateView(TranslateExtension.StringProviderService, _appVersionService.Copy(), _analyticsService);
                    await appUpdateView.ShowModal(latestAppVesion);
                }

                return isForceUpdate;
            }
            catch (System.Exception e)
            {
                StructuredLogger.Error($"Exception in {nameof(AppUpdateCheck)} - {e}");
                return false;
            }
        }

        /// <summary>
        /// Shows the outage modal only when the "OutageNotification" status is set. Any exception
        /// is logged and swallowed, so an outage check never stops initialization.
        /// </summary>
        async Task CheckOutageFeatureStatus()
        {
            try
            {
                var isServiceOutage = _featureStatusService.GetStatus("OutageNotification");

                if (isServiceOutage)
                {
                    _analyticsService.TrackEvent(AnalyticsConstants.SpinnerPage.PageName, AnalyticsConstants.SpinnerPage.OutageServiceFlagTriggered);

                    // The cached flag is cleared before the modal is awaited, so the modal is not
                    // shown again for the same cached value even if presenting it fails.
                    await _featureStatusService.SetCachedFeatureStatus("OutageNotification", false);

                    var options = new ModalOptions
                    {
                        ModalKey = "ServiceOutageModal",
                        TitleToken = "service_outage_modal_title",
                        BodyToken = "service_outage_modal_body",
                        OptionsTokens = new[] { "ok_button" },
                        ModalIcon = "icon_warning"
                    };

                    await _modalPresenter.PresentMultiOptionModal(options);
                }
            }
            catch (System.Exception e)
            {
                StructuredLogger.Error($"Exception in {nameof(CheckOutageFeatureStatus)} - {e}");
            }
        }

        /// <summary>
        /// The user's stored language preference wins. Without user data or a preference, it falls
        /// back to the device language through the repository. Nothing here is caught, so an
        /// exception from the user service propagates out of Initialize.
        /// </summary>
        async Task<SupportedLanguage> GetSupportedLanguage()
        {
            var userData = await _userService.UserData();

            if (userData != null && userData.LanguagePreference != null)
            {
                return userData.LanguagePreference;
            }

            var phoneLang = _cultureService.GetDeviceLanguage();
            return await _supportedLanguageRepository.GetLanguageOrDefault(phoneLang, CancellationToken.None);
        }

        public async Task Initialize()
        {
            StructuredLogger.Debug("Initialization started");
            StructuredLogger.Info("Mobile app version: " + _appVersionService.GetVersion());
            StructuredLogger.Info("Mobile app version and build: " + _appVersionService.GetVersionAndBuild());

            // On a first run any stored credentials are deleted, so no earlier login carries into
            // the new install.
            if (Settings.IsAppFirstRun)
            {
                _credentialsService.DeleteCredentials();
            }

            // An empty saved stage counts as a change. Clearing the user id and credentials and
            // then saving the current stage means the next start on the same stage skips this
            // block.
            if (Settings.LastEnvironmentUsed == string.Empty || _appConfiguration.GetApiStage() != Settings.LastEnvironmentUsed)
            {
                _credentialsService.SaveUserId(string.Empty);
                _credentialsService.DeleteCredentials();
                Settings.LastEnvironmentUsed = _appConfiguration.GetApiStage();
            }

            // This is read after the clears above, so it reflects them. It is read again before
            // ProcessLogin later.
            var authInfo = _credentialsService.GetAuthInfo();

            SupportedLanguage language;

            // With no access token, whether none was stored or it was cleared above, the user
            // service is not asked and the device language is used directly.
            if (!string.IsNullOrEmpty(authInfo.Value?.AccessToken))
            {
                language = await GetSupportedLanguage();
            }
            else
            {
                var phoneDefaultLanguageCode = _cultureService.GetDeviceLanguage();
                language = await _supportedLanguageRepository.GetLanguageOrDefault(phoneDefaultLanguageCode, CancellationToken.None);
            }

            // Reset happens before the update check and the outage modal below are shown.
            await _stringProvider.Reset(language);

            var isForceUpdate = await AppUpdateCheck();

            // A forced update ends initialization here. Countries, feature statuses, login and
            // pairing log cleanup are all skipped.
            if (isForceUpdate) return;

            _countriesService.GetCountries(_countryRepository);
            
            await _featureStatusService.Retrieve();

            await CheckOutageFeatureStatus();

            // A missing user id deletes the credentials, so login below is processed without the
            // stored tokens.
            var userId = _credentialsService.GetUserId();

            if (string.IsNullOrEmpty(userId.Value))
            {
                _credentialsService.DeleteCredentials();
            }

            try
            {
                // The refresh runs before auth info is read again, so ProcessLogin receives the
                // refreshed tokens. If the refresh or the login throws, login is processed with
                // None. An exception from that second ProcessLogin is not caught.
                await RefreshTokenHandler.Instance.RefreshIfExpired();
                authInfo = _credentialsService.GetAuthInfo();
                await _loginService.ProcessLogin(authInfo);
                StructuredLogger.Debug("Initialization complete");
            }
            catch (System.Exception e)
            {
                StructuredLogger.Error($"Error Refreshing token on init: {e}");
                await _loginService.ProcessLogin(Option<AuthInfo>.None);
            }

            // Reached after both the normal and the fallback login path, but never after a forced
            // update.
            await _robotPairingLogService.DeleteRobotPairingLogs();
        }
    }
}
