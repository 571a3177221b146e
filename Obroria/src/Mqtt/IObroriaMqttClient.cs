/*
 * Declares the client contract the rest of the app codes against. Callers register connect,
 * disconnect and message handlers through the Set methods, connect with broker URL details plus an
 * access token, then publish, subscribe and unsubscribe using app-level models. It also exposes
 * the connection state, the library options of the current session and a Dispose method.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Api.Client.Models;
using PCLCrypto;
using System.Threading;
using MQTTnet;

namespace Obroria.Mqtt
{
    /// <summary>
    /// IObroriaMqttClient
    /// </summary>
    public interface IObroriaMqttClient
    {
        void SetConnectHandler(IObroriaMqttClientConnectedHandler handler);

        void SetDisconnectedHandler(IObroriaMqttClientDisconnectedHandler handler);

        void SetMessageReceivedHandler(IObroriaMqttMessageReceivedHandler handler);

        /// <param name="accessToken">Access token</param>
        /// <param name="token">Token used to cancel operation</param>
        Task<ObroriaMqttClientConnectResultCode> ConnectAsync(MqttUrlResult details, string accessToken, CancellationToken token);

        Task DisconnectAsync();

        /// <summary>
        /// Releases the underlying client; callers call it directly, as the interface does not
        /// derive from IDisposable.
        /// </summary>
        void Dispose();

        /// <param name="token">Token used to cancel operation</param>
        Task<ObroriaMqttClientPublishReasonCode> PublishAsync(IncomingMessage applicationMessage, CancellationToken token);

        /// <param name="token">Token used to cancel operation</param>
        Task<ObroriaMqttClientSubscribeResult> SubscribeAsync(ObroriaMqttTopicFilter[] options, CancellationToken token);

        Task<ObroriaMqttUnsubscribeResult> UnsubscribeAsync(List<string> filters);

        bool IsConnected { get; }

        /// <summary>
        /// Exposes the MQTTnet options type itself, so any implementation is tied to that library.
        /// </summary>
        MqttClientOptions Options { get; }
    }
}
