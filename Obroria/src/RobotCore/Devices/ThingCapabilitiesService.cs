/*
 * Fetches capabilities for all things from the API and hands the response to the given event sink,
 * such as the capabilities repository.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client;
using StructuredLogging;

namespace Obroria.RobotCore.Devices
{
    public class ThingCapabilitiesService : IThingCapabilitiesService
    {
        private readonly IObroriaApiClient _api;

        public ThingCapabilitiesService(IObroriaApiClient api)
        {
            _api = api;
        }

        public async Task RequestThingCapabilities(IThingCapabilitiesEventSink eventSink)
        {
            try
            {
                var response = await _api.GetThingsCapabilities();
                eventSink.ReceivedResponse(response);
            }
            catch (Exception e)
            {
                StructuredLogger.Warn($"Failed to get things capabilities: {e}");
            }
        }
    }
}
