/*
 * Immutable message holding a shadow delta with the thing id and topic it came from.
 * MessageChannel emits it on DeviceDeltaObservable when an update-accepted translation produces
 * this type.
 */
using Obroria.RobotCore.Models;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public class DeviceDeltaMessage : IMessage
    {
        public readonly string ThingId;
        public readonly string Topic;
        public readonly ConnectedDeviceDelta Delta;

        public DeviceMessageType MessageType => DeviceMessageType.DeltaDeviceMessage;
        
        public DeviceDeltaMessage(string thingId, string topic, ConnectedDeviceDelta connectedDeviceDelta)
        {
            ThingId = thingId;
            Topic = topic;
            Delta = connectedDeviceDelta;
        }
    }
}
