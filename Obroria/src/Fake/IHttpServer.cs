/*
 * Fake HTTP server that takes listener prefixes and request handlers for each method and route,
 * and can be run and stopped.
 */
using System.Collections.Generic;

namespace Obroria.Fake
{
    public interface IHttpServer
    {
        void AddPrefixes(IList<string> prefixes);

        void RegisterHandler(string httpMethod, string route, IHttpRequestHandler requestHandler);

        void Run();

        void Stop();
    }
}
