/*
 * Outcome of an MQTT connect attempt: success or failure.
 */
namespace Obroria.Mqtt.Models
{
    public enum ConnectResultCode
    {
        Success,
        Failure
    }
}
