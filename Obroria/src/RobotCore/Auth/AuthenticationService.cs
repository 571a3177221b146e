/*
 * Turns the result of a password login, an account creation or a social login into stored
 * credentials and a known user id, and ends sessions. Each success path first gives the API client
 * a new RefreshTokenHandler holding the fresh tokens, then GetAndStoreUserInfoAsync works out the
 * expiry, saves the tokens through the credentials service, asks the API for the user id and saves
 * that too. Logout takes either the Auth0 route or a server call with the stored tokens, depending
 * on a feature flag. Afterwards it deletes the local credentials, whether or not that step
 * succeeded.
 */
using Auth0.OidcClient;
using Obroria.VeldeNex;
using Obroria.Cache;
using Obroria.Internationalization;
using Obroria.Persistence;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Constants;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Networking;
using Obroria.RobotCore.Time;
using Obroria.Status;
using Obroria.Utils;
using IdentityModel.OidcClient.Browser;
using Plugin.Share;
using Plugin.Share.Abstractions;
using BrowserOptions = Plugin.Share.Abstractions.BrowserOptions;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using World = StructuredLogging.StructuredLogger;

namespace Obroria.RobotCore.Auth
{
    public sealed class AuthenticationService : IAuthenticationService
    {
        private readonly ICredentialsService _credentialsService;
        private readonly IObroriaApi _obroriaApi;
        private readonly IClock _clock;
        /// <summary>
        /// Built once in the constructor by wrapping the factory's handler in ObroriaHttpHandler
        /// with the device info; every RefreshTokenHandler created below wraps this same instance.
        /// </summary>
        private readonly HttpMessageHandler _innerHandler;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IAppStoreForSagas _appstore;
        private readonly ILegacyTokenService _legacyTokenService;
        private readonly IAuth0TokenService _auth0TokenService;
        private readonly IFeatureStatusService _featureStatusService;
        private readonly IStringProvider _stringProvider;
        private readonly IAuth0Client _auth0Client;

        public AuthenticationService(
            ICredentialsService credentialsService, 
            IObroriaApi obroriaApi, 
            IClock clock, 
            IHttpMessageHandlerFactory messageHandlerFactory, 
            IAppConfiguration appConfiguration, 
            IAppStoreForSagas appstore,
            ILegacyTokenService legacyTokenService,
            IAuth0TokenService auth0TokenService,
            IFeatureStatusService featureStatusService,
            IStringProvider stringProvider,
            IDeviceInfo deviceInfo,
            IAuth0Client auth0Client
            )
        {
            _legacyTokenService = legacyTokenService;
            _auth0TokenService = auth0TokenService;
            _featureStatusService = featureStatusService;
            _clock = clock;
            _obroriaApi = obroriaApi;
            _credentialsService = credentialsService;
            _innerHandler = new ObroriaHttpHandler(deviceInfo, messageHandlerFactory.GetMessageHandler());
            _appConfiguration = appConfiguration;
            _appstore = appstore;
            _stringProvider = stringProvider;
            _auth0Client = auth0Client;
        }

        public async Task OpenBrowser(string url, BrowserOptions options = null)
        {
            // Does nothing on platforms where the share plugin reports no support.
            if (!CrossShare.IsSupported) { return; }
            await CrossShare.Current.OpenBrowser(url, null);
        }

        public async Task<AuthInfo> GetAndStoreUserInfoAsync(LogInResult loginResult)
        {
            // ExpiresIn is a lifetime in seconds; when it is 0 the caller's ExpiresAtDateTime is
            // kept as given. Example: ExpiresIn 3600 with the clock at 10:00 UTC gives 11:00 UTC.
            if(loginResult.ExpiresIn != 0)
            {
                loginResult.ExpiresAtDateTime = _clock.UtcNow.AddSeconds(loginResult.ExpiresIn);
            }

            // UserId starts null because it is only known after the API call below returns it.
            var authInfo = new AuthInfo(
                loginResult.AccessToken, 
                loginResult.RefreshToken, 
                loginResult.IdentityToken, 
                loginResult.ExpiresAtDateTime, 
                null
            );

            // Tokens are saved before the user id is requested, so if GetUserId throws, the tokens
            // stay stored with no user id and the exception reaches the caller.
            SaveCredentials(authInfo);

            var userId = await _obroriaApi.GetUserId();
            SaveUserId(userId);
            // The returned AuthInfo carries the id, while AuthInfo read back from
            // CredentialsService.GetAuthInfo has an empty UserId.
            authInfo.UserId = userId;

            return authInfo;
        }

        private void SaveCredentials(AuthInfo authInfo) => 
            _credentialsService.SaveCredentials(authInfo.AccessToken, authInfo.RefreshToken, authInfo.IdentityToken, authInfo.ExpiresAt);

        private void SaveUserId(string userId) => _credentialsService.SaveUserId(userId);

        public async Task LogoutAsync()
        {
            try
            {
                // The flag is read on every call and picks exactly one of the two logout paths.
                var auth0Mode = _featureStatusService.GetStatus("Auth0LoginEnabled");

                if (auth0Mode)
                {
                    // The API base URL is sent as the audience value in the Auth0 logout request.
                    var audience = _appConfiguration.ObroriaApiBaseUrl();

                    // The Auth0 logout runs on the main thread and reports a BrowserResultType;
                    // anything other than Success is only logged and does not stop the local
                    // cleanup below.
                    BrowserResultType response = await Device.InvokeOnMainThreadAsync( () =>  _auth0Client.LogoutAsync(false, new { audience } ) );
                    if (response == BrowserResultType.Success) { World.Info("Logged out from auth0."); }
                    else { World.Error("Failed to log out from auth0."); }
                }
                else
                {
                    // Server logout needs both stored tokens; when none can be read, GetAuthInfo
                    // gives None and this call is skipped.
                    var authInfo = _credentialsService.GetAuthInfo();
                    if (authInfo.IsSome)
                    {
                        var result = await _obroriaApi.LogOutAsync(authInfo.Value.RefreshToken, authInfo.Value.AccessToken);

                        if (!result.IsSuccess)
                        {
                            World.Error("Failed to log out from the server.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from either path are only traced, so execution still reaches the
                // credential deletion below.
                World.Trace($"Error logging out of the server: {ex}");
            }

            // Runs on every call, after either path, whatever its outcome.
            _credentialsService.DeleteCredentials();
        }

        public async Task<string> CreateAccountAsync(CreateAccountPayload accountInfo)
        {
            // Returns an empty string on success; otherwise it returns an error text for the
            // caller to show.
            var loginInfo = await _obroriaApi.CreateAccount(accountInfo);

            if (loginInfo.IsSuccess)
            {
                var login = loginInfo.Result.Value;
                // The API client switches to a handler holding the new tokens before the user id
                // is requested inside GetAndStoreUserInfoAsync.
                _obroriaApi.SetHttpHandler(new RefreshTokenHandler(_credentialsService, login.AccessToken, login.RefreshToken, _appstore, _legacyTokenService, _auth0TokenService, _innerHandler));
                var authinfo = await GetAndStoreUserInfoAsync(login);

                _stringProvider.FetchLatestStrings();
                return string.Empty;
            }

            // On failure, gives the first error text from the response, or the string "1" when
            // that text is null or empty, including when there is no result value.
            return string.IsNullOrEmpty(loginInfo?.Result.Value?.ErrorMessage.Error[0]) ? $"1" : loginInfo?.Result.Value?.ErrorMessage.Error[0];
        }

        /// <summary>
        /// Returns the tokens on success; on failure it returns a result holding only an error
        /// message with the HTTP status code, which LoginService checks for 403.
        /// </summary>
        public async Task<LogInResult> LoginAsync(string username, string password)
        {
            var loginInfo = await _obroriaApi.LogInAsync(username, password);

            if (loginInfo.IsSuccess)
            {
                var login = loginInfo.Result.Value;
                // The tokens are copied into a new LogInResult, and GetAndStoreUserInfoAsync fills
                // in its ExpiresAtDateTime; that same object is what gets returned.
                var loginCredentials = new LogInResult
                {
                    AccessToken = login.AccessToken,
                    RefreshToken = login.RefreshToken,
                    IdentityToken = login.IdentityToken,
                    ExpiresIn = login.ExpiresIn
                };
                // As in CreateAccountAsync, the handler must be replaced before
                // GetAndStoreUserInfoAsync calls the API.
                _obroriaApi.SetHttpHandler(new RefreshTokenHandler(_credentialsService, login.AccessToken, login.RefreshToken, _appstore, _legacyTokenService, _auth0TokenService, _innerHandler));
                await GetAndStoreUserInfoAsync(loginCredentials);
                return loginCredentials;
            }
            // Holds no tokens, only a fixed text and the response status code cast to int.
            var failedLoginResult = new LogInResult
            {
                ErrorMessage = new Message()
                {
                    MessageText = "Login Failed",
                    StatusCode = (int)loginInfo.StatusCode
                }
            };

            return failedLoginResult;
        }

        /// <summary>
        /// Does the same steps as a successful password login, for tokens obtained elsewhere; if
        /// ExpiresIn is 0, the caller must already have set ExpiresAtDateTime.
        /// </summary>
        public async Task StoreSocialLoginCredentials(LogInResult loginInfo)
        {
            _obroriaApi.SetHttpHandler(new RefreshTokenHandler(_credentialsService, loginInfo.AccessToken, loginInfo.RefreshToken, _appstore, _legacyTokenService, _auth0TokenService, _innerHandler));
            await GetAndStoreUserInfoAsync(loginInfo);
        }
    }
}
