/*
 * Immutable message that carries air-purifier realtime telemetry along with the thing id and topic
 * it came from. MessageChannel emits it on AirCareTelemetryObservable.
 */
using Obroria.RobotCore.Models;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public class AirCareTelemetryMessage : IMessage
    {
        public readonly string ThingId;
        public readonly string Topic;
        public readonly AirCareTelemetry AirCareTelemetry;

        public DeviceMessageType MessageType => DeviceMessageType.AirCareTelemetryMessage;

        public AirCareTelemetryMessage(string thingId, string topic, AirCareTelemetry airCareTelemetry)
        {
            ThingId = thingId;
            Topic = topic;
            AirCareTelemetry = airCareTelemetry;
        }
    }
}
