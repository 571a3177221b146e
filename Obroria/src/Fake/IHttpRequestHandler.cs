using System.Net;

namespace Obroria.Fake
{
    /// <summary>
    /// Implement this interface to pass handlers to your HttpServer.
    /// Note: THIS IS FOR TESTING ONLY AND MUST NEVER BE COMPILED INTO REAL LIVE APPS!
    /// </summary>
    public interface IHttpRequestHandler
    {
        /// <summary>
        /// Responds through the context, which carries both request and response.
        /// </summary>
        void HandleRequest(HttpListenerContext context);
    }
}
