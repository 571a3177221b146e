/*
 * Fake Wi-Fi SSID endpoint that ignores the request and always answers 200 with a response whose
 * error list is empty.
 */
using System.Collections.Generic;
using System.Net;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Fake.Api
{
    public class SetSsidRequestHandler : IHttpRequestHandler
    {
        public void HandleRequest(HttpListenerContext context)
        {
            var result = new SetSsidResponse
            {
                Errors = new List<WifiError>()
            };

            ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, result);
        }
    }
}
