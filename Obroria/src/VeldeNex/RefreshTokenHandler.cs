/*
 * Attaches a bearer access token to each outgoing HTTP request and keeps the token pair current.
 * SendAsync loads tokens from the credentials service when none are held, refreshes up front when
 * there is no access token, sends the request and, on a 403, refreshes once and resends.
 * RefreshTokensAsync performs the refresh under a lock shared by all instances, picks the Auth0 or
 * legacy token service by feature flag, and writes new tokens to both the properties and the
 * credentials service. RefreshIfExpired and RefreshNow let other code trigger a refresh outside
 * any request.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Redux.Actions.Auth;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Auth;
using Obroria.Status;
using StructuredLogging;

namespace Obroria.VeldeNex
{
    public class RefreshTokenHandler : DelegatingHandler
    {
        private readonly ICredentialsService _credentialsService;
        private readonly ITokenService _legacyTokenService;
        private readonly ITokenService _auth0TokenService;
        private readonly IAppStoreForSagas _appStore;
        /// <summary>
        /// Static, so all handler instances share one lock and at most one refresh runs at a time
        /// across them.
        /// </summary>
        private static readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Points at the most recently constructed handler; each constructor call overwrites it.
        /// </summary>
        public static RefreshTokenHandler Instance { get; private set; }

        public string RefreshToken { get; set; }

        public string AccessToken { get; set; }
        /// <summary>
        /// Null means the expiry is unknown, and RefreshIfExpired then refreshes. Set only from
        /// storage or from a successful refresh.
        /// </summary>
        public DateTime? ExpiresAt { get; set; }

        /// <summary>
        /// Public and mutable static; changing it shifts every IsAcceptableExpiration check at
        /// once.
        /// </summary>
        public static TimeSpan ExpirationBuffer = TimeSpan.FromMinutes(5);

        internal delegate void OnTokensRefreshed(string accessToken, string refreshToken);

        public RefreshTokenHandler(ICredentialsService credentialsService,
            string accessToken,
            string refreshToken,
            IAppStoreForSagas appStore,
            ILegacyTokenService legacyTokenService,
            IAuth0TokenService auth0TokenService,
            HttpMessageHandler innerHandler = null)
        {
            Instance = this;

            _legacyTokenService = legacyTokenService;
            _auth0TokenService = auth0TokenService;
            _appStore = appStore;
            _credentialsService = credentialsService;

            // Tokens passed in win over stored ones; in that case ExpiresAt stays null.
            if (string.IsNullOrEmpty(accessToken))
            {
                AuthInfo authInfo = credentialsService.GetAuthInfo().Value;
                RefreshToken = authInfo?.RefreshToken;
                AccessToken = authInfo?.AccessToken;
                ExpiresAt = authInfo?.ExpiresAt;
            }
            else
            {
                RefreshToken = refreshToken;
                AccessToken = accessToken;
            }

            // Without an inner handler, requests go straight to a new HttpClientHandler.
            InnerHandler = innerHandler ?? new HttpClientHandler();
        }
                         
        public static bool IsAcceptableExpiration(DateTime expiresAt)
        {
            // Example: at 12:00 UTC with the 5 minute buffer, an expiry of 12:06 is acceptable and
            // 12:04 is not, so tokens are renewed shortly before they run out.
            return expiresAt > DateTime.UtcNow + ExpirationBuffer;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpStatusCode? refreshResult = null;

            // Snapshot the properties so this request works with one token set even if another
            // request refreshes them meanwhile.
            string accessToken = AccessToken;
            string refreshToken = RefreshToken;
            DateTime? expiresAt = ExpiresAt;

            // Both the locals and the properties are filled from storage.
            if (string.IsNullOrEmpty(refreshToken))
            {
                AuthInfo authInfo = _credentialsService.GetAuthInfo().Value;
                refreshToken = RefreshToken = authInfo?.RefreshToken;
                accessToken = AccessToken = authInfo?.AccessToken;
                expiresAt = ExpiresAt = authInfo?.ExpiresAt;

                if (string.IsNullOrEmpty(refreshToken))
                {
                    // Could not do any refreshing; kick the user to the login screeen
                    _appStore.Dispatch(new AccessTokenRefreshFailed());
                    // A synthetic 403; the request itself is never sent.
                    return new HttpResponseMessage() { StatusCode = HttpStatusCode.Forbidden };
                }
            }

            // If we aren't provided an access token at all we should refresh the tokens before proceeding
            if (string.IsNullOrEmpty(accessToken))
            {
                // Passing the current (empty) token lets RefreshTokensAsync return OK at once if
                // another call has stored a new access token in the meantime.
                refreshResult = await RefreshTokensAsync(accessToken, cancellationToken, request);
                accessToken = AccessToken;
            }

            // If refreshing the tokens failed, immediately return an error to the caller without running anything else
            if (refreshResult == null || refreshResult == HttpStatusCode.OK)
            {
                // Execute the request using the original handler
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                StructuredLogger.Debug($"HttpClient call: {request.Method} {request.RequestUri}");
                HttpResponseMessage result = await base.SendAsync(request, cancellationToken);
                StructuredLogger.Info($"HttpClient response for request {request.RequestUri} is {result.StatusCode}");

                // There are two possible auth error statuses from our server: Forbidden and Unauthorized.
                // If the status code is Forbidden, we should try refreshing the tokens. 
                // If the status code is unauthorized, we should simply not refresh tokens.
                bool isRefreshRequired = result.StatusCode == HttpStatusCode.Forbidden;
                bool isNotAuthorized = result.StatusCode == HttpStatusCode.Unauthorized;

                if (isRefreshRequired)
                {
                    StructuredLogger.Debug($"{request.RequestUri} was {result.StatusCode}");

                    StructuredLogger.Info($"Doing refresh for call: {request.Method} {request.RequestUri}");
                    // Record the old access token so refresh knows if it needs to deal with sad case
                    refreshResult = await RefreshTokensAsync(accessToken, cancellationToken, request);
                    // Re-read the property: it holds the refreshed token, or another caller's
                    // token when this refresh was skipped.
                    accessToken = AccessToken;

                    // If refreshing the access tokens succeeded, retry the message with the refreshed tokens
                    if (refreshResult == HttpStatusCode.OK)
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                        StructuredLogger.Trace($"Calling endpoint again: {request.Method} {request.RequestUri}");
                        // The same request object is sent a second time; there is no further
                        // retry, so a second 403 reaches the caller as it is.
                        result = await base.SendAsync(request, cancellationToken);

                        // Any status other than 200 or 204 is only logged; the response is still
                        // returned.
                        if (result.StatusCode != HttpStatusCode.OK && result.StatusCode != HttpStatusCode.NoContent)
                        {
                            StructuredLogger.Error($"Making original call failed after refreshing access token. {request.Method} {request.RequestUri}");
                        }
                    }
                    else
                    {
                        // Return the error from refreshing the tokens
                        return new HttpResponseMessage() { StatusCode = refreshResult.Value, RequestMessage = request };
                    }
                }
                else if (isNotAuthorized)
                {
                    StructuredLogger.Warn($"Not authorized for request: {request.Method} {request.RequestUri}");
                }

                // Return the response
                return result;
            }

            // Return the error from refreshing the tokens
            return new HttpResponseMessage() { StatusCode = refreshResult.Value, RequestMessage = request };
        }

        /// <summary>
        /// Refreshes only when a refresh token exists and the expiry is unknown or inside the
        /// buffer.
        /// </summary>
        public async Task RefreshIfExpired()
        {
            if (string.IsNullOrEmpty(RefreshToken) || (ExpiresAt != null && IsAcceptableExpiration(ExpiresAt.Value)))
                return;

            await RefreshNow();
        }

        public async Task RefreshNow()
        {
            // Passing the current token means the already-refreshed check passes through unless
            // another refresh lands first; the null request keeps all logging on, and the new
            // token cannot be cancelled.
            await RefreshTokensAsync(AccessToken, new CancellationToken(), null);
        }

        private async Task<HttpStatusCode> RefreshTokensAsync(string currentAccessToken, CancellationToken cancellationToken, HttpRequestMessage originalRequest)
        {
            // The request URI is used only to decide whether log output is suppressed.
            Uri? uri = originalRequest?.RequestUri;
            // Read before waiting on the lock; a caller that waited while another refresh
            // succeeded holds the old value but leaves through the second check before using it.
            string refreshToken = RefreshToken;

            // These helpers drop trace, debug, info and warn output for log-batch requests; the
            // error log further down is not gated.
            void LogTrace(string message)
            {
                if (!ShouldSuppress(uri))
                {
                    StructuredLogger.Trace(message);
                }
            }

            void LogDebug(string message)
            {
                if (!ShouldSuppress(uri))
                {
                    StructuredLogger.Debug(message);
                }
            }

            void LogInfo(string message)
            {
                if (!ShouldSuppress(uri))
                {
                    StructuredLogger.Info(message);
                }
            }

            void LogWarn(string message)
            {
                if (!ShouldSuppress(uri))
                {
                    StructuredLogger.Warn(message);
                }
            }

            LogInfo("Refreshing access token");

            // Bail out if someone else has refreshed our access token for us
            if (currentAccessToken != AccessToken)
            {
                return HttpStatusCode.OK;
            }

            // Check, wait, check again. E.g. two requests both get 403 with token A; the first
            // takes the lock and stores token B, the second then sees B differs from A, returns
            // OK, and its SendAsync resends with B.
            await _refreshLock.WaitAsync(cancellationToken);
            try
            {
                // Bail out if someone else has refreshed our access token for us
                if (currentAccessToken != AccessToken)
                {
                    return HttpStatusCode.OK;
                }

                // Taken before the call, so network delay shortens rather than extends the stored
                // lifetime; a request at 10:00:00 with ExpiresIn 3600 gives 11:00:00.
                DateTime timeOfRequest = DateTime.UtcNow;

                // Only try to refresh the access token if we have a refresh token
                if (string.IsNullOrEmpty(refreshToken))
                {
                    _appStore.Dispatch(new AccessTokenRefreshFailed());
                    return HttpStatusCode.Forbidden;
                }

               IFeatureStatusService featureStatusService = ObroriaApp.Current?.GetAppContainer()
                                                                          ?.GetInstance<IFeatureStatusService>();
                // Any missing link in the container chain yields false, which selects the legacy
                // service.
                bool auth0Mode = featureStatusService?.GetStatus("Auth0LoginEnabled") ?? false;
                ITokenService tokenService = auth0Mode ? _auth0TokenService : _legacyTokenService;

                ApiClientResult<LogInResult> response = await tokenService.RefreshTokenAsync(refreshToken, cancellationToken);

                // A 400 means the refresh token is dead: stored and in-memory tokens are wiped, so
                // later SendAsync calls hit the no-refresh-token path.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    _credentialsService.DeleteCredentials();
                    AccessToken = null;
                    RefreshToken = null;
                    ExpiresAt = null;

                    StructuredLogger.Error("Failed to refresh access token");

                    // Log out the user since our refresh token is no longer valid.
                    if (!ShouldSuppress(uri))
                    {
                        // For a log-batch request nothing is dispatched and control falls through
                        // to return 400 instead of 403, with the tokens already wiped.
                        _appStore.Dispatch(new AccessTokenRefreshFailed());
                        return HttpStatusCode.Forbidden;
                    }
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The properties change while the lock is held; callers waiting on it compare
                    // against these values once they get in.
                    AccessToken = response.Result.Value.AccessToken;
                    RefreshToken = response.Result.Value.RefreshToken;
                    ExpiresAt = timeOfRequest + TimeSpan.FromSeconds((double)response.Result.Value.ExpiresIn);

                    LogDebug("Got new access token");
                    LogTrace($"New access token expires at {ExpiresAt}");

                    _credentialsService.SaveCredentials(response.Result.Value.AccessToken,
                                                        response.Result.Value.RefreshToken,
                                                        response.Result.Value.IdentityToken,
                                                        ExpiresAt.Value);
                }

                // Statuses other than 200 and 400 leave all tokens as they were and are returned
                // unchanged.
                return response.StatusCode;
            }
            finally
            {
                // Released in finally, so a throwing token service does not leave the lock held.
                _refreshLock.Release();
            }
        }

        private static bool ShouldSuppress(Uri uri)
        {
            if (uri == null)
            {
                return false;
            }

            // Unanchored match: any URI containing /log-batches anywhere, including before a query
            // string, is suppressed.
            return Regex.IsMatch(uri.ToString(), @".*/log-batches");
        }
    }
}
