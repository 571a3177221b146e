/*
 * Carries one received MQTT message: topic, text payload and raw byte payload.
 */
namespace Obroria.Mqtt.Models
{
    public class IncomingMessage
    {
        public string Topic { get; set; }
        public string Payload { get; set; }
        public byte[] BinaryPayload { get; set; }
    }
}
