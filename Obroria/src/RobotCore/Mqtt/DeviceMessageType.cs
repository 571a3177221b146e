/*
 * Kinds of device message, exposed by each IMessage through its MessageType.
 */
namespace Obroria.RobotCore.Mqtt
{
    public enum DeviceMessageType
    {
        CompleteDeviceMessage,
        DeltaDeviceMessage,
        AirCareTelemetryMessage,
        MappingMessage,
        CommandResponse
    }
}
