/*
 * Handler called asynchronously with the result code of an MQTT connect.
 */
using System.Threading.Tasks;
using Obroria.Mqtt.Models;

namespace Obroria.Mqtt
{
    public interface IObroriaMqttClientConnectedHandler
    {
        Task HandleConnectedAsync(ConnectResultCode result);
    }
}
