/*
 * Supplies the HttpClient for requests that can run in the background.
 */
using System.Net.Http;

namespace Obroria.VeldeNex
{
    public interface IBackgroundableHttpClient
    {
        HttpClient GetBackgroundableClient();
    }
}
