/*
 * Common contract for messages, exposing only their DeviceMessageType.
 */
namespace Obroria.RobotCore.Mqtt
{
    public interface IMessage
    {
        DeviceMessageType MessageType { get; }
    }
}
