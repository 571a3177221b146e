/*
 * Returns a new HttpClient with default settings on every call, with no Android-specific
 * configuration or reuse.
 */
using System.Net.Http;
using Obroria.VeldeNex;
using Android.Content;
using Android.Net;

namespace Obroria.Droid.Interfaces
{
    public class BackgroundableHttpClient : IBackgroundableHttpClient
    {
        public HttpClient GetBackgroundableClient()
        {
            return new HttpClient();
        }
    }
}
