/*
 * Wraps an HTTP status code with a success test, and the generic form adds a typed result wrapped
 * in Option<T>.
 */
using System.Net;
using Obroria.Models;
using Obroria.Redux;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class ApiClientResult : Record
    {
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// Success means a status from 200 through 299, so 204 passes and 304 fails.
        /// </summary>
        public bool IsSuccess { get { return (int)StatusCode >= 200 && (int)StatusCode < 300; } }
    }

    public class ApiClientResult<T> : ApiClientResult
    {
        public Option<T> Result { get; set; }
    }
}
