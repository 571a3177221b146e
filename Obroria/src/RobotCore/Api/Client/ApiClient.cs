namespace Obroria.RobotCore.Api.Client
{
    using Obroria.VeldeNex;
    using Obroria.Utils;
    using System.Net.Http;

    /// <summary>
    /// The client for the cloud API at ObroriaApiBaseUrl. Signed-in calls get their token from the
    /// handler set through SetHttpHandler.
    /// </summary>
    public class ApiClient : ApiBase
    {
        public ApiClient(
            IAppConfiguration appConfiguration,
            IDeviceInfo deviceInfo)
            : base(
                  new HttpClient(new ObroriaHttpHandler(deviceInfo)),
                  appConfiguration.ObroriaApiBaseUrl,
                  appConfiguration.GetJsonContentType)
        {
        }
    }
}
