/*
 * Stamps every outgoing HTTP request with five headers describing the app build and device, then
 * passes it to the inner handler. The header values are read from the injected device info when
 * the handler is constructed and kept in fields, so each request reuses them without querying the
 * device again. SetHeaderValues re-reads them on demand.
 */
using Obroria.Utils;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;


namespace Obroria.VeldeNex
{
    public class ObroriaHttpHandler : DelegatingHandler
    {
        private readonly IDeviceInfo _deviceInfo;

        public static ObroriaHttpHandler Instance
        {
            get;
            private set;
        }

        private readonly string _xMobileVersion = "X-Mobile-Version";
        private readonly string _xMobileBuild = "X-Mobile-Build";
        private readonly string _xMobilePlatform = "X-Mobile-Platform";
        private readonly string _xMobileOsVersion = "X-Mobile-OS-Version";

        private readonly string _xMobileDeviceVersion = "X-Mobile-Device-Model";
        private string _xMobileVersionValue = "";
        private string _xMobileBuildValue = "";
        private string _xMobilePlatformValue = "";
        private string _xMobileOsVersionValue = "";
        private string _xMobileDeviceVersionValue = "";

        public ObroriaHttpHandler(IDeviceInfo deviceInfo, HttpMessageHandler innerHandler = null)
        {
            _deviceInfo = deviceInfo;
            // With no inner handler supplied, a plain HttpClientHandler ends the chain so requests
            // still reach the network.
            InnerHandler = innerHandler ?? new HttpClientHandler();

            SetHeaderValues();
        }

        /// <summary>
        /// Only requests sent after this call carry the refreshed values.
        /// </summary>
        public void SetHeaderValues()
        {
            _xMobileVersionValue = _deviceInfo.AppVersion;
            _xMobileBuildValue = _deviceInfo.AppBuild;
            _xMobilePlatformValue = _deviceInfo.Os;
            _xMobileOsVersionValue = _deviceInfo.OsVersion;
            _xMobileDeviceVersionValue = _deviceInfo.PhoneModel;
        }

        private void SetHeaders(HttpRequestMessage request)
        {
            // A null request is skipped here; adding a header name that is already present adds
            // another value rather than replacing it.
            request?.Headers.Add(_xMobileVersion, _xMobileVersionValue);
            request?.Headers.Add(_xMobileBuild, _xMobileBuildValue);
            request?.Headers.Add(_xMobilePlatform, _xMobilePlatformValue);
            request?.Headers.Add(_xMobileOsVersion, _xMobileOsVersionValue);
            request?.Headers.Add(_xMobileDeviceVersion, _xMobileDeviceVersionValue);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Headers are attached before forwarding so the inner handler sends them.
            SetHeaders(request);
            var response = await base.SendAsync(request, cancellationToken);

            return response;
        }
    }
}
