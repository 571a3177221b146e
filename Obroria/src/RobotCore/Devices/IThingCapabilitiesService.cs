/*
 * Starts a capabilities request whose response goes to the given event sink.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.Devices
{
    public interface IThingCapabilitiesService
    {
        Task RequestThingCapabilities(IThingCapabilitiesEventSink eventSink);
    }
}
