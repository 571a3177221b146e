/*
 * Fetches the backend environment list with a single GET on a fixed base address and turns the
 * JSON body into an EnvironmentsResponse. Each EnvironmentOption in it pairs an environment name
 * with its url.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Cdf
{
    /// <summary>
    /// Reads the list of backend environments from the fixed development server. It does not go
    /// through the cloud client used by ObroriaApi.
    /// </summary>
    public class CdfApiClient : ICdfApiClient
    {
        public const string CdfDevelopmentUrl = "https://mobileapi-sandbox.example";
        private readonly HttpClient _httpClient;

        public CdfApiClient()
        {
            // One HttpClient is created per instance and reused for every GetEnvironments call. No
            // handler or headers are configured.
            _httpClient = new HttpClient();
        }

        public async Task<EnvironmentsResponse> GetEnvironments()
        {
            var response = await _httpClient.GetAsync($"{CdfDevelopmentUrl}/environments");
            // The body is read before the status check so that the server's error text becomes the
            // exception message. Any status other than 200, including other 2xx codes, throws.
            var body = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(body);
            }
            var environments = JsonConvert.DeserializeObject<EnvironmentsResponse>(body);
            return environments;
        }
    }

    public class EnvironmentsResponse
    {
        [JsonProperty("environments")]
        public EnvironmentOption[] Environments { get; set; }
    }

    public class EnvironmentOption
    {
        [JsonProperty("environment")]
        public string Environment { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
