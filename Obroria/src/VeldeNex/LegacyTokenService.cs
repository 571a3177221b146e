/*
 * Refreshes tokens by POSTing the refresh token as JSON to the API's /tokens endpoint over the
 * backgroundable HTTP client. The result carries the server's status code unchanged; only a 200
 * body is deserialized, and every other status comes back with an empty LogInResult. A missing
 * refresh token short-circuits with Forbidden and no request, matching the Auth0 service.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Net;
using System.Text;

using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;
using Newtonsoft.Json;
using Obroria.Utils;


namespace Obroria.VeldeNex
{

    public class LegacyTokenService : ILegacyTokenService
    {
        private readonly HttpClient _httpClient;
        private readonly IAppConfiguration _appConfiguration;

        public LegacyTokenService(IBackgroundableHttpClient backgroundableHttpClient, IAppConfiguration appConfiguration)
        {
            // The HttpClient is obtained once at construction and reused for every refresh.
            _httpClient = backgroundableHttpClient.GetBackgroundableClient();
            _appConfiguration = appConfiguration;
        }

        public async System.Threading.Tasks.Task<ApiClientResult<LogInResult>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken)
        {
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

            string baseUrl = _appConfiguration.ObroriaApiBaseUrl();
            string url = baseUrl + "/tokens";

            // The endpoint is the base URL with /tokens appended as plain text before the builder
            // turns it into a Uri.
            Uri uri = new UriBuilderCreator().Create(url).Build();
            RefreshAccessTokenPayload tokenPayload = new RefreshAccessTokenPayload
            {
                RefreshToken = refreshToken,
            };

            StructuredLogger.Info($"POST {uri} serializing payload");
            string json = JsonConvert.SerializeObject(tokenPayload);
            StringContent content = new StringContent(json, Encoding.UTF8, _appConfiguration.GetJsonContentType());
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = uri,
                Method = HttpMethod.Post,
                Content = content
            };

            StructuredLogger.Info($"POST {uri} request:\n{request}");
            // The body is read in full whatever the status, so it is ready for parsing when the
            // status is 200.
            HttpResponseMessage response = await _httpClient.SendAsync(request, cancellationToken);
            string responseString = await response.Content.ReadAsStringAsync();
            StructuredLogger.Debug($"POST {uri} response {(int)response.StatusCode}");

            LogInResult parsedObject = new LogInResult();

            // Only a 200 is parsed; a 400 passed back from here makes the refresh handler wipe the
            // stored credentials, while other statuses leave them in place.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    parsedObject = JsonConvert.DeserializeObject<LogInResult>(responseString);
                    StructuredLogger.Info($"POST {uri} response {(int)response.StatusCode} parsed");
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error parsing POST {uri} response {(int)response.StatusCode}: {ex}");
                    // A malformed 200 body is logged and rethrown, so the caller gets an exception
                    // instead of a result.
                    throw;
                }
            }

            return new ApiClientResult<LogInResult>
            {
                StatusCode = response.StatusCode,
                Result = parsedObject
            };
        }
    }
}
