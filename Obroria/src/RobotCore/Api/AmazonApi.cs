/*
 * Exchanges an authorization code for tokens by POSTing a form-encoded OAuth 2.0
 * authorization-code request, with a PKCE code verifier and client secret, to the fixed token
 * endpoint and deserializing the JSON reply into an AmazonTokenResponse. Each instance creates one
 * HttpClient in its constructor and reuses it for every RequestTokens call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;
using Newtonsoft.Json;
using StructuredLogging;

namespace Obroria.RobotCore.Api
{
    public class AmazonApi : IAmazonApi
    {
        private readonly HttpClient _httpClient;

        public const string AuthUrl = "https://api.amazon.com/auth/o2/token";

        public AmazonApi()
        {
            _httpClient = new HttpClient();
        }

        public async Task<AmazonTokenResponse> RequestTokens(
            string authCode,
            string redirectUri,
            string clientId,
            string codeVerifier,
            string clientSecret)
        {
            var uri = new UriBuilderCreator().Create(AuthUrl).Build();
            var payload = new Dictionary<string, string>
            {
                ["grant_type"] = "authorization_code",
                ["code"] = authCode,
                ["client_id"] = clientId,
                ["redirect_uri"] = redirectUri,
                ["code_verifier"] = codeVerifier,
                ["client_secret"] = clientSecret
            };
            var content = new FormUrlEncodedContent(payload);
            // Only the form field names are logged, so the code, verifier and secret values stay
            // out of the trace output.
            StructuredLogger.Trace($"POST {uri} request:\n{String.Join(", ", payload.Keys)}");
            var request = new HttpRequestMessage
            {
                RequestUri = uri,
                Method = HttpMethod.Post,
                Content = content
            };
            var response = await _httpClient.SendAsync(request);
            // The body is read before the status is checked so that a failed request can be logged
            // together with the server's reply.
            var responseString = await response.Content.ReadAsStringAsync();
            var logMessage = $"POST {uri} {(int) response.StatusCode} response";
            if (response.IsSuccessStatusCode)
            {
                StructuredLogger.Trace(logMessage);
            }
            else
            {
                StructuredLogger.Error($"{logMessage}:\n{responseString}");
            }

            // The body is parsed whatever the status code, so a non-empty error reply that is not
            // exactly "{}" is still deserialized into a token response; an empty body or "{}"
            // throws an HttpRequestException with no message instead.
            if (responseString.Length > 0 && responseString != "{}")
            {
                try
                {
                    var parsedJsonObject = JsonConvert.DeserializeObject<AmazonTokenResponse>(responseString);
                    return parsedJsonObject;
                }
                catch (Exception ex)
                {
                    // Parse failures are logged as a warning and rethrown unchanged to the caller.
                    StructuredLogger.Warn($"Error parsing POST {uri} {(int) response.StatusCode} response: {ex}");
                    throw;
                }
            }
            else
            {
                throw new HttpRequestException();
            }
        }
    }
}
