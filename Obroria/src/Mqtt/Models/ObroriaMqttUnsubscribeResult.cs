/*
 * Collects the per-topic outcomes of one MQTT unsubscribe request.
 */
using System.Collections.Generic;

namespace Obroria.Mqtt.Models
{
    public partial class ObroriaMqttUnsubscribeResult
    {
        public List<ObroriaMqttUnsubscribeResultItems> Items { get; set; }
    }
}
