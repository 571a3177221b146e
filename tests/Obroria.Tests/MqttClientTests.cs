/*
 * Checks the MQTT client end to end against a local cloud server. The test class is its own
 * connect and message handler: each callback completes a TaskCompletionSource that the test body
 * awaits with a ten-second limit. The test seeds a signed token in the server's store and connects
 * over the server's MQTT URL. It then subscribes to a topic, publishes to that same topic and
 * waits for its own message to come back. Last, it unsubscribes and disconnects.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Mqtt;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Stubs.Cloud;
using Xunit;

namespace Obroria.Tests
{
    public class MqttClientTests : IObroriaMqttClientConnectedHandler, IObroriaMqttMessageReceivedHandler
    {
        readonly TaskCompletionSource<ConnectResultCode> _connected = new TaskCompletionSource<ConnectResultCode>();
        readonly TaskCompletionSource<IncomingMessage> _received = new TaskCompletionSource<IncomingMessage>();

        /// <summary>
        /// TrySetResult keeps only the first result, so a repeated callback is ignored instead of
        /// throwing.
        /// </summary>
        public Task HandleConnectedAsync(ConnectResultCode result) { _connected.TrySetResult(result); return Task.CompletedTask; }
        public Task HandleApplicationMessageReceivedAsync(IncomingMessage message) { _received.TrySetResult(message); return Task.CompletedTask; }

        [Fact]
        public async Task PublishesAndReceivesThroughTheBrokerOverWebSocket()
        {
            using var cloud = CloudServer.Start(0, 0);
            // The connect below presents the key "signed" as its SignedToken, so the server finds
            // that token here.
            cloud.Store.SignedTokens["signed"] = "user";
            var client = new ObroriaMqttClient();
            client.SetConnectHandler(this);
            client.SetMessageReceivedHandler(this);

            var connect = await client.ConnectAsync(new MqttUrlResult { SignedUrl = cloud.MqttUrl, SignedToken = "signed", AuthorizerName = "stand-in" }, "", CancellationToken.None);
            Assert.Equal(ObroriaMqttClientConnectResultCode.Success, connect);
            // WaitAsync throws TimeoutException after ten seconds if the handler was never called,
            // so the test fails instead of hanging.
            Assert.Equal(ConnectResultCode.Success, await _connected.Task.WaitAsync(System.TimeSpan.FromSeconds(10)));

            var subscribed = await client.SubscribeAsync(new[] { new ObroriaMqttTopicFilter { Topic = "dev/thing1/realtime", QoS = QualityOfService.One } }, CancellationToken.None);
            Assert.Contains("dev/thing1/realtime", subscribed.AddedFilters);
            var published = await client.PublishAsync(new IncomingMessage { Topic = "dev/thing1/realtime", BinaryPayload = Encoding.UTF8.GetBytes("{\"pm25\":3}") }, CancellationToken.None);
            Assert.Equal(ObroriaMqttClientPublishReasonCode.Success, published);

            // The message arrives only because the client subscribed to the topic it published on.
            var message = await _received.Task.WaitAsync(System.TimeSpan.FromSeconds(10));
            Assert.Equal("dev/thing1/realtime", message.Topic);
            // Payload is compared as text against the UTF-8 bytes that were published.
            Assert.Equal("{\"pm25\":3}", message.Payload);

            var unsubscribed = await client.UnsubscribeAsync(new List<string> { "dev/thing1/realtime" });
            Assert.Contains("dev/thing1/realtime", unsubscribed.RemovedFilters);
            await client.DisconnectAsync();
            Assert.False(client.IsConnected);
        }
    }
}
