/*
 * Carries what the MQTT connect step needs: the signed-URL result and the user's access token.
 */
using Obroria.RobotCore.Api.Client.Models;
using ReactiveUI;

namespace Obroria.Mqtt.Models
{
    public class ObroriaMqttAuthInfo : ReactiveObject
    {
        public MqttUrlResult mqttUrlResult { get; set; }
        public string AccessToken { get; set; }
    }
}
