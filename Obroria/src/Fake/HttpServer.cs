/*
 * Self-hosted HTTP listener that sends each request to a handler registered by HTTP method and
 * route. Prefixes and handlers are added first. Run then starts the listener and a pool thread
 * that blocks on GetContext and queues each incoming context as its own pool work item. Routing
 * compares the request URL, without its query string, against every prefix joined with every
 * route, and falls back to a 404 handler. Handler exceptions become a 500 JSON response, and Stop
 * stops the listener, which ends the accept loop.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using NLog;
using StructuredLogging;
using SLogProductFamily = StructuredLogging.StructuredLog.SLogProductFamily;
using SLogSubComponent = StructuredLogging.StructuredLog.SLogSubComponent;
using SLogCode = StructuredLogging.StructuredLog.SLogCode;

namespace Obroria.Fake
{
    public class HttpServer : IHttpServer, IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<RequestHandlerInfo> _requestHandlers = new List<RequestHandlerInfo>();
        private IHttpRequestHandler NotFoundHandler { get; }
        
        public HttpServer()
        {
            // Construction fails with NotSupportedException when HttpListener is not supported on
            // the platform.
            if (!HttpListener.IsSupported)
            {
                throw new NotSupportedException("Needs Windows XP SP2, Server 2003 or later.");
            }
            NotFoundHandler = new NotFoundRequestHandler();
        }

        public void AddPrefixes(IList<string> prefixes)
        {
            foreach (var prefix in prefixes)
            {
                _listener.Prefixes.Add(prefix);
            }
        }

        /// <summary>
        /// Handlers are kept in registration order and lookup takes the first match, so when the
        /// same method and route are registered twice, the earlier one wins.
        /// </summary>
        public void RegisterHandler(string httpMethod, string route, IHttpRequestHandler requestHandler)
        {
            _requestHandlers.Add(new RequestHandlerInfo(httpMethod, route, requestHandler));
        }

        public void Run()
        {
            try
            {
                // Starting happens on the caller's thread, so a failure such as an unusable prefix
                // is logged and rethrown from Run rather than lost on a background thread.
                _listener.Start();
                StructuredLogger.Trace("Starting listener.", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Unable to start HTTP Listener: {e}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
                throw;
            }

            ThreadPool.QueueUserWorkItem((o) =>
            {
                StructuredLogger.Trace("Webserver running...", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
                
                // With this set, writes to a client that has disconnected do not throw out of
                // handlers.
                _listener.IgnoreWriteExceptions = true;
                // GetContext blocks until a request arrives. After Stop it throws; the outer catch
                // logs that exception, and the loop then sees IsListening as false and exits.
                while (_listener.IsListening)
                {
                    try
                    {
                        ThreadPool.QueueUserWorkItem((c) =>
                        {
                            StructuredLogger.Trace("Webserver received request", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);

                            var context = c as HttpListenerContext;
                            // Every response asks the client to close the connection afterwards.
                            context.Response.Headers.Add(HttpRequestHeader.Connection, "close");
                            IHttpRequestHandler requestHandler = GetRequestHandler(context);
                            try
                            {
                                requestHandler.HandleRequest(context);
                            }
                            catch (Exception e)
                            {
                                StructuredLogger.Error($"Error in the API server: {e}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
                                // The exception's type name and message are sent to the client as
                                // Type and Details.
                                Api.ApiUtils.SendJsonResponse(
                                    context,
                                    HttpStatusCode.InternalServerError,
                                    new {Title="Unexpected Error", Type = e.GetType().Name, Details = e.Message}
                                );
                            }
                        }, _listener.GetContext());
                    }
                    catch (Exception e)
                    {
                        StructuredLogger.Error($"Error updating firmware: {e}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
                    }
                }
            });
        }

        /// <summary>
        /// Stops the listener only while it is listening, so calling Stop or Dispose more than once
        /// does nothing further.
        /// </summary>
        public void Dispose()
        {
            if (_listener != null)
            {
                if (_listener.IsListening)
                {
                    _listener.Stop();
                }
            }
        }

        /// <summary>
        /// Each prefix has its trailing slash trimmed before the route is appended, so a route must
        /// begin with "/". The request URL is cut at the first "?", and both URL and method must
        /// match exactly and case-sensitively.
        /// </summary>
        private IHttpRequestHandler GetRequestHandler(HttpListenerContext context)
        {
            RequestHandlerInfo requestHandlerInfo = _requestHandlers.FirstOrDefault(info =>
            {
                IEnumerable<string> uris = _listener.Prefixes.Select(prefix => prefix.TrimEnd('/') + info.Route);
                string url = context.Request.Url.AbsoluteUri.Contains("?") ? context.Request.Url.AbsoluteUri.Split('?')[0] : context.Request.Url.AbsoluteUri;
                return uris.Any(s => s.Equals(url)) && context.Request.HttpMethod == info.Method;
            });
            return requestHandlerInfo == null ? NotFoundHandler : requestHandlerInfo.RequestHandler;
        }

        public void Stop()
        {
            StructuredLogger.Trace("Stopping listener...", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);

            Dispose();
        }

        private class RequestHandlerInfo
        {
            public IHttpRequestHandler RequestHandler { get; }
            public string Method { get; }
            public string Route { get; }

            public RequestHandlerInfo(string httpMethod, string route, IHttpRequestHandler requestHandler)
            {
                Method = httpMethod;
                Route = route;
                RequestHandler = requestHandler;
            }
        }
    }
    
    public class NotFoundRequestHandler : IHttpRequestHandler
    {
        /// <summary>
        /// Answers 404 with an empty body and closes the response itself.
        /// </summary>
        public void HandleRequest(HttpListenerContext context)
        {
            StructuredLogger.Trace($"404 Not Found: {context.Request.Url.AbsoluteUri}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown);
            context.Response.StatusCode = (int) HttpStatusCode.NotFound;
            byte[] data = System.Text.Encoding.UTF8.GetBytes("");
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
