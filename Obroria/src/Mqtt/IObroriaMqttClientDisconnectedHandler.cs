/*
 * Handler given the disconnect reason and, optionally, the exception that caused it.
 */
using System.Threading.Tasks;
using Obroria.Mqtt.Models;

namespace Obroria.Mqtt
{
    public interface IObroriaMqttClientDisconnectedHandler
    {
        Task HandleDisconnectedAsync(DisconnectReason reason, System.Exception exception = null);
    }
}
