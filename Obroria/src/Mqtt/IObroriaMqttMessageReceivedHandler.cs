using System.Threading.Tasks;
using Obroria.Mqtt.Models;

namespace Obroria.Mqtt
{
    /// <summary>
    /// An object that can receive an application message from a Obroria.Mqtt.IObroriaMqttClient.
    /// </summary>
    public interface IObroriaMqttMessageReceivedHandler
    {
        /// <summary>
        /// Called when a new MQTT message has been received by a Obroria.Mqtt.IObroriaMqttClient.
        /// </summary>
        /// <param name="message">The message received from the mqtt broker.</param>
        Task HandleApplicationMessageReceivedAsync(IncomingMessage message);
    }
}
