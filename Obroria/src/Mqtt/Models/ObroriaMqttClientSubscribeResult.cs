/*
 * Collects the per-topic outcomes of one MQTT subscribe request.
 */
using System.Collections.Generic;

namespace Obroria.Mqtt.Models
{
    public partial class ObroriaMqttClientSubscribeResult
    {
        public List<ObroriaMqttClientSubscribeResultItem> Items { get; set; }
    }
}
