/*
 * Fluent web request builder whose setters each return the interface so calls chain. The setters
 * configure authorization, HTTP method, body and named values. One of the fetch methods then reads
 * the response as bytes, as a string or as a typed object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obroria
{
    public interface IWebRequest
    {
        IWebRequest SetAuthorization(Authorization authorization, string userName, string password);

        IWebRequest SetAuthorizationTokenBearer(string token);

        IWebRequest SetMethod(Method method);

        IWebRequest SetBody(string body);

        IWebRequest Add(string name, string value);

        Task<byte[]> FetchBytesAsync();

        Task<string> FetchStringAsync();

        Task<T> FetchAsync<T>();

        Task<byte[]> FetchByteArrayFromPostUrlEncodedAsync(string uriStr, params KeyValuePair<string, string>[] postParameters);
    }
}
