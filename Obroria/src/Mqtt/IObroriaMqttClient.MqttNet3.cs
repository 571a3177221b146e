/*
 * Declares the contract the app uses to talk to an MQTT broker. The three Set methods register
 * callbacks for connection, disconnection and incoming messages. The async methods connect,
 * disconnect, publish, subscribe and unsubscribe, and each reports an app result type rather than
 * the library's own. Its imports come from the MQTTnet.Client namespaces.
 */
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Client.Receiving;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Mqtt
{
    public interface IObroriaMqttClient
    {
        void SetConnectHandler(IObroriaMqttClientConnectedHandler handler);

        void SetMessageReceivedHandler(IObroriaMqttMessageReceivedHandler handler);

        void SetDisconnectedHandler(IObroriaMqttClientDisconnectedHandler handler);

        Task<ObroriaMqttClientConnectResultCode> ConnectAsync(MqttUrlResult newUrl, string accessToken, CancellationToken token);
        Task DisconnectAsync();
        Task<ObroriaMqttClientPublishReasonCode> PublishAsync(IncomingMessage applicationMessage, CancellationToken token);
        Task<ObroriaMqttClientSubscribeResult> SubscribeAsync(ObroriaMqttTopicFilter[] filters, CancellationToken token);
        Task<ObroriaMqttUnsubscribeResult> UnsubscribeAsync(System.Collections.Generic.List<string> filters);
    }
}
