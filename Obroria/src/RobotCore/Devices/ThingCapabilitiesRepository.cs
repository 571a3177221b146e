/*
 * Keeps the latest known capabilities of each thing in an observable cache keyed by thing id. The
 * cache is fed by capability responses passed in through the event sink interface.
 */
using System.Linq;
using DynamicData;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Devices
{
    public class ThingCapabilitiesRepository : IThingCapabilitiesRepository, IThingCapabilitiesEventSink
    {
        public IObservableCache<ThingCapabilities, string> Capabilities => _capabilities;

        private readonly ISourceCache<ThingCapabilities, string> _capabilities =
            new SourceCache<ThingCapabilities, string>(c => c.ThingId);

        public void ReceivedResponse(ThingsCapabilitiesResponse response)
        {
            var allCapabilities = response.Things.Select(thingCapabilities =>
            {
                var thingId = thingCapabilities.ThingName;
                var capabilities = thingCapabilities.Capabilities;
                return new ThingCapabilities(thingId, capabilities);
            });
            // AddOrUpdate replaces the entry for each thing in the response and adds new ones;
            // things missing from this response keep their earlier entry.
            _capabilities.AddOrUpdate(allCapabilities);
        }
    }
}
