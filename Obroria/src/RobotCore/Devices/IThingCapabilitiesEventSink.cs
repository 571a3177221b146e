/*
 * Defines a callback that is handed a things capabilities response when one is delivered.
 */
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Devices
{
    public interface IThingCapabilitiesEventSink
    {
        void ReceivedResponse(ThingsCapabilitiesResponse response);
    }
}
