/*
 * Names an MQTT topic filter together with its requested quality of service.
 */
namespace Obroria.Mqtt.Models
{
    public class ObroriaMqttTopicFilter
    {
        public string Topic { get; set; }
        public QualityOfService QoS { get; set; }
    }
}
