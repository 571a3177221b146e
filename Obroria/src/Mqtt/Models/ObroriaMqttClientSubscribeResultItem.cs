/*
 * Pairs a subscribed topic filter with the result code given for it.
 */
namespace Obroria.Mqtt.Models
{
    public class ObroriaMqttClientSubscribeResultItem
    {
        public ObroriaMqttTopicFilter Topic { get; set; }
        public ObroriaMqttClientSubscribeResultCode ResultCode { get; set; }
    }
}
