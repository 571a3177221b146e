/*
 * Declares a generic HTTP client contract where most verbs come in two forms: one takes a relative
 * path and one takes a full Uri. POST and GET return an ApiClientResult<T> carrying a typed
 * response, while PUT, PATCH and DELETE report only a bool. SetTimeout and SetHttpHandler
 * configure the client as a whole. Several calls also accept an optional HttpClient to use in its
 * place.
 */
using Obroria.RobotCore.Api.Client.Models;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Api.Client
{
    public interface IApiClient
    {
        Task<ApiClientResult<T>> PostAsync<T>(string path, object payload, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null);
        /// <summary>
        /// For a byte array argument, overload resolution picks this byte[] form over the object
        /// form, but only when no HttpClient is passed; adding one sends the same array to the
        /// object overload.
        /// </summary>
        Task<ApiClientResult<T>> PostAsync<T>(string path, byte[] payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<ApiClientResult<T>> PostUriAsync<T>(Uri uri, object payload, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null);
        Task<ApiClientResult<T>> PostStreamAsync<T>(string path, System.IO.Stream payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<ApiClientResult<T>> PostStreamUriAsync<T>(Uri uri, System.IO.Stream payload, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> PutAsync(string path);
        Task<bool> PutAsync(string path, object payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<bool> PutUriAsync(Uri uri, object payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<bool> PatchAsync(string path, object payload, CancellationToken cancellationToken = default(CancellationToken));
        Task<bool> PatchUriAsync(Uri uri, object payload, CancellationToken cancellationToken = default(CancellationToken));


        /// <summary>
        /// Takes a complete URL string rather than a path and, unlike the other reads, accepts no
        /// cancellation token.
        /// </summary>
        Task<ApiClientResult<System.IO.Stream>> GetStreamFromArbitraryUrlAsync(string url);
        Task<ApiClientResult<T>> GetAsync<T>(string path, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient=null);
        Task<ApiClientResult<T>> GetUriAsync<T>(Uri uri, CancellationToken cancellationToken = default(CancellationToken), HttpClient httpClient = null);
        
        Task<bool> DeleteUriAsync(Uri uri, object payload = null);
        Task<bool> DeleteAsync(string path, object payload = null);

        void SetTimeout(TimeSpan timeout);
        void SetHttpHandler(HttpMessageHandler handler);
    }
}
