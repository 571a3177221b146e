/*
 * Pairs an unsubscribed topic with its reason code, which is a public field.
 */
namespace Obroria.Mqtt.Models
{
    public class ObroriaMqttUnsubscribeResultItems
    {
        public string Topic { get; set; }
        public ObroriaMqttClientUnsubscribeResultCode ReasonCode;
    }
}
