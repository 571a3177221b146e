/*
 * Sends requests through one HttpClient and turns each reply into an ApiClientResult. The public
 * verbs build a Uri, either from the base url plus a path or taken whole, wrap the payload as
 * JSON, raw bytes or a stream, and hand off to the generic SendAsync. The bool-returning PUT,
 * PATCH and DELETE calls go through a wrapper that reads the body as a string and keeps only
 * IsSuccess. Network failures and cancellations come back as status 0 with no result, not as
 * exceptions.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obroria.Redux;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;

namespace Obroria.RobotCore.Api.Client
{
    /// <summary>
    /// JSON over HTTP against one base url. Paths are appended to the base url; the Uri overloads take
    /// the full address. A body that can't be read as T leaves the result empty, with the status
    /// code kept.
    /// </summary>
    public abstract class ApiBase : IApiClient
    {
        /// <summary>
        /// Invoked on every request rather than once, so a different value from the configuration
        /// takes effect on the next call.
        /// </summary>
        private readonly Func<string> _baseUrl;
        /// <summary>
        /// Also invoked per request, for both the body's Content-Type and the Accept header.
        /// </summary>
        private readonly Func<string> _contentType;
        /// <summary>
        /// Not readonly, because SetHttpHandler replaces the client.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// Remembered so SetHttpHandler can put the same timeout on the new client; null means none
        /// was set and the new client keeps HttpClient's default.
        /// </summary>
        private TimeSpan? _timeout;

        protected ApiBase(HttpClient httpClient, Func<string> baseUrl, Func<string> contentType)
        {
            _httpClient = httpClient;
            _baseUrl = baseUrl;
            _contentType = contentType;
        }

        protected virtual Formatting JsonFormatting => Formatting.Indented;

        public void SetTimeout(TimeSpan timeout)
        {
            _timeout = timeout;
            // HttpClient accepts a new Timeout only before its first request; after that, setting
            // it throws InvalidOperationException.
            _httpClient.Timeout = timeout;
        }

        public void SetHttpHandler(HttpMessageHandler handler)
        {
            // Later calls use the new client; calls that pass their own HttpClient are not
            // affected.
            _httpClient = new HttpClient(handler);
            if (_timeout.HasValue)
                _httpClient.Timeout = _timeout.Value;
        }

        /// <summary>
        /// Plain string concatenation with no slash handling: a base ending in "/api" and a path
        /// "users" join as "/apiusers", so one of the two must supply the slash.
        /// </summary>
        private Uri UriFor(string path) => new Uri(_baseUrl() + path);

        private HttpContent JsonContent(object payload)
        {
            // A null payload becomes an empty body that still carries the content type;
            // DeleteUriAsync sends no content at all for null instead.
            var json = payload == null ? string.Empty : JsonConvert.SerializeObject(payload, JsonFormatting);
            return new StringContent(json, Encoding.UTF8, _contentType());
        }

        private async Task<ApiClientResult<T>> SendAsync<T>(HttpMethod method, Uri uri, HttpContent content, CancellationToken cancellationToken, HttpClient httpClient = null)
        {
            var request = new HttpRequestMessage(method, uri) { Content = content };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(_contentType()));
            try
            {
                // A caller-supplied client is used for this one call, with its own handler and
                // timeout.
                var response = await (httpClient ?? _httpClient).SendAsync(request, cancellationToken).ConfigureAwait(false);
                // The status code is kept even for error statuses; Result stays None unless the
                // body is read below.
                var result = new ApiClientResult<T> { StatusCode = response.StatusCode, Result = Option<T>.None };
                if (typeof(T) == typeof(Stream))
                {
                    // The response stream is handed back unread whatever the status, so an error
                    // body arrives the same way and the caller owns the stream.
                    var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    result.Result = Option<T>.Some((T)(object)stream);
                    return result;
                }

                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!string.IsNullOrEmpty(body))
                {
                    try
                    {
                        // For string results, a body not starting with a quote is taken raw: hello
                        // gives Some("hello"), while "hello" in quotes is JSON-decoded to the same
                        // text. Every other type goes through JSON, and a body of null gives Some
                        // holding null.
                        result.Result = typeof(T) == typeof(string) && !body.TrimStart().StartsWith("\"")
                            ? Option<T>.Some((T)(object)body)
                            : Option<T>.Some(JsonConvert.DeserializeObject<T>(body));
                    }
                    catch (JsonException ex)
                    {
                        // Only JSON parse errors are caught here; the status code set above stays
                        // in the result.
                        StructuredLogger.Warn($"{method} {uri.AbsolutePath}: the response body could not be read: {ex.Message}");
                    }
                }
                return result;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException)
            {
                // Only network failures and cancellations reach this point, HttpClient's own
                // timeout included, since its TaskCanceledException is an
                // OperationCanceledException; any other exception goes to the caller.
                StructuredLogger.Warn($"{method} {uri.AbsolutePath} failed: {ex.Message}");
                // StatusCode 0 marks that no HTTP response arrived.
                return new ApiClientResult<T> { StatusCode = 0, Result = Option<T>.None };
            }
        }

        private async Task<bool> SendAsync(HttpMethod method, Uri uri, HttpContent content, CancellationToken cancellationToken)
        {
            // The body is read only to reuse the shared path; its text is dropped and just
            // IsSuccess is returned.
            var result = await SendAsync<string>(method, uri, content, cancellationToken).ConfigureAwait(false);
            return result.IsSuccess;
        }

        public Task<ApiClientResult<T>> PostAsync<T>(string path, object payload, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null)
            => SendAsync<T>(HttpMethod.Post, UriFor(path), JsonContent(payload), cancellationToken, httpClient);

        /// <summary>
        /// The bytes are sent with no Content-Type set here.
        /// </summary>
        public Task<ApiClientResult<T>> PostAsync<T>(string path, byte[] payload, CancellationToken cancellationToken = default(CancellationToken))
            => SendAsync<T>(HttpMethod.Post, UriFor(path), new ByteArrayContent(payload), cancellationToken);

        public Task<ApiClientResult<T>> PostUriAsync<T>(Uri uri, object payload, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null)
            => SendAsync<T>(HttpMethod.Post, uri, JsonContent(payload), cancellationToken, httpClient);

        public Task<ApiClientResult<T>> PostStreamAsync<T>(string path, Stream payload, CancellationToken cancellationToken = default(CancellationToken))
            => PostStreamUriAsync<T>(UriFor(path), payload, cancellationToken);

        public Task<ApiClientResult<T>> PostStreamUriAsync<T>(Uri uri, Stream payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            var content = new StreamContent(payload);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return SendAsync<T>(HttpMethod.Post, uri, content, cancellationToken);
        }

        /// <summary>
        /// Sends no body at all and can't be cancelled.
        /// </summary>
        public Task<bool> PutAsync(string path)
            => SendAsync(HttpMethod.Put, UriFor(path), null, CancellationToken.None);

        public Task<bool> PutAsync(string path, object payload, CancellationToken cancellationToken = default(CancellationToken))
            => SendAsync(HttpMethod.Put, UriFor(path), JsonContent(payload), cancellationToken);

        public Task<bool> PutUriAsync(Uri uri, object payload, CancellationToken cancellationToken = default(CancellationToken))
            => SendAsync(HttpMethod.Put, uri, JsonContent(payload), cancellationToken);

        public Task<bool> PatchAsync(string path, object payload, CancellationToken cancellationToken = default(CancellationToken))
            => SendAsync(new HttpMethod("PATCH"), UriFor(path), JsonContent(payload), cancellationToken);

        public Task<bool> PatchUriAsync(Uri uri, object payload, CancellationToken cancellationToken = default(CancellationToken))
            => SendAsync(new HttpMethod("PATCH"), uri, JsonContent(payload), cancellationToken);

        /// <summary>
        /// new Uri throws UriFormatException on a relative or malformed address before any request
        /// is sent.
        /// </summary>
        public Task<ApiClientResult<Stream>> GetStreamFromArbitraryUrlAsync(string url)
            => SendAsync<Stream>(HttpMethod.Get, new Uri(url), null, CancellationToken.None);

        public Task<ApiClientResult<T>> GetAsync<T>(string path, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null)
            => SendAsync<T>(HttpMethod.Get, UriFor(path), null, cancellationToken, httpClient);

        public Task<ApiClientResult<T>> GetUriAsync<T>(Uri uri, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null)
            => SendAsync<T>(HttpMethod.Get, uri, null, cancellationToken, httpClient);

        /// <summary>
        /// A null payload sends no content at all, unlike JsonContent(null), which sends an empty
        /// body.
        /// </summary>
        public Task<bool> DeleteUriAsync(Uri uri, object payload = null)
            => SendAsync(HttpMethod.Delete, uri, payload == null ? null : JsonContent(payload), CancellationToken.None);

        public Task<bool> DeleteAsync(string path, object payload = null)
            => DeleteUriAsync(UriFor(path), payload);
    }
}
