/*
 * Builds a tel: URI by putting the given phone number, without any reformatting, after the scheme,
 * and hands that URI to the injected device abstraction's LaunchUri.
 */
using Obroria.Utils;

namespace Obroria.RobotCore
{
    public class CallConsumerCareService : ICallConsumerCareService
    {
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        public CallConsumerCareService(IXamarinFormsDevice xamarinFormsDevice)
        {
            _xamarinFormsDevice = xamarinFormsDevice;
        }

        public void PromptUserToCallConsumerCare(string phoneNumber)
        {
            var uri = $"tel:{phoneNumber}";
            _xamarinFormsDevice.LaunchUri(uri);
        }
    }
}
