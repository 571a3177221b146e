/*
 * Refreshes tokens through the Auth0 OIDC client and maps the outcome onto the same
 * ApiClientResult<LogInResult> shape the legacy service returns: Forbidden for a missing refresh
 * token, BadRequest for any client error, OK with the new tokens otherwise. The refresh handler
 * treats that BadRequest as a dead refresh token and deletes the stored credentials, so any Auth0
 * failure logs the user out.
 */
using System;
using System.Threading;
using System.Net;

using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;
using Obroria.Utils;
using Auth0.OidcClient;
using IdentityModel.OidcClient.Results;
using Xamarin.Forms;

namespace Obroria.VeldeNex
{

    public class Auth0TokenService : IAuth0TokenService
    {
        private readonly IAuth0Client _auth0Client;
        private readonly IAppConfiguration _appConfiguration;

        public Auth0TokenService(IAuth0Client auth0Client, IAppConfiguration appConfiguration)
        {
            _auth0Client = auth0Client;
            _appConfiguration = appConfiguration;
        }

        public async System.Threading.Tasks.Task<ApiClientResult<LogInResult>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken)
        {
            // Rejected before any network call; the reason travels back in the result's message
            // text rather than being logged.
            if (string.IsNullOrEmpty(refreshToken))
            {
                LogInResult failedLoginResult = new LogInResult
                {
                    ErrorMessage = new Message
                    {
                        MessageText = "Refresh Token is Null or Empty from Mobile"
                    }
                };

                return new ApiClientResult<LogInResult>
                {
                    StatusCode = HttpStatusCode.Forbidden,
                    Result = failedLoginResult
                };
            }

            // The API base URL doubles as the audience, sent in the anonymous extra-parameters
            // object.
            string audience = _appConfiguration.ObroriaApiBaseUrl();

            // The client call is run on the main thread and its result awaited here.
            RefreshTokenResult response = await Device.InvokeOnMainThreadAsync<RefreshTokenResult>(() => _auth0Client.RefreshTokenAsync(refreshToken, new { audience = audience }));
            
            // Error details are only logged; the caller receives an empty LogInResult.
            if (response.IsError)
            {
                StructuredLogger.Error("Error in POST Auth0 response " + response.Error + ": " + response.ErrorDescription);
                return new ApiClientResult<LogInResult>
                {
                    StatusCode = HttpStatusCode.BadRequest,
                    Result = new LogInResult()
                };
            }

            // ExpiresIn is passed through as a duration; the refresh handler turns it into an
            // absolute expiry.
            LogInResult result = new LogInResult
            {
                AccessToken = response.AccessToken,
                RefreshToken = response.RefreshToken,
                IdentityToken = response.IdentityToken,
                ExpiresIn = response.ExpiresIn,
            };

            return new ApiClientResult<LogInResult>
            {
                StatusCode = HttpStatusCode.OK,
                Result = result
            };
        }
    }
}
