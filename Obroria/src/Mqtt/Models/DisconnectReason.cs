/*
 * Why an MQTT client disconnected: normally or through another error.
 */
namespace Obroria.Mqtt.Models
{
   public enum DisconnectReason
    {
        NormalDisconnect,
        OtherError,
    }
}
