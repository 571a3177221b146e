/*
 * Exposes thing capabilities as a DynamicData observable cache keyed by string.
 */
using DynamicData;

namespace Obroria.RobotCore.Devices
{
    public interface IThingCapabilitiesRepository
    {
        IObservableCache<ThingCapabilities, string> Capabilities { get; }
    }
}
