/*
 * An ApiBase for the robot that sends requests through an HttpClient built on ObroriaHttpHandler
 * with device info, using the configured robot base URL and JSON content type and writing
 * unindented JSON.
 */
namespace Obroria.RobotCore.Api.Client
{
    using Obroria.VeldeNex;
    using Obroria.Utils;
    using System.Net.Http;

    public class RobotApiClient : ApiBase
    {
        public RobotApiClient(
            IAppConfiguration appConfiguration,
            IDeviceInfo deviceInfo)
            : base(
                  new HttpClient(new ObroriaHttpHandler(deviceInfo)),
                  appConfiguration.RobotBaseUrl,
                  appConfiguration.GetJsonContentType)
        {
        }

        protected override Newtonsoft.Json.Formatting JsonFormatting => Newtonsoft.Json.Formatting.None;
    }
}
