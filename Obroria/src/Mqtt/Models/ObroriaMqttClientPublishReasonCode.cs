/*
 * Outcome of an MQTT publish: success or failure.
 */
namespace Obroria.Mqtt.Models
{
    public enum ObroriaMqttClientPublishReasonCode
    {
        Success,

        Failure
    }
}
