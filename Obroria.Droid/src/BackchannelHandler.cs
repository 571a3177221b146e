/*
 * An Android HTTP handler that adds a fixed User-Agent header to every request it sends, then lets
 * the platform handler do the rest.
 */
using System.Threading;
using System.Net.Http;
using Xamarin.Android.Net;
using System.Threading.Tasks;

namespace Obroria.Droid
{
    public class BackchannelHandler : AndroidClientHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Add("User-Agent", "obroria-mobile-authorizer");
            return base.SendAsync(request, cancellationToken);
        }
    }
}
