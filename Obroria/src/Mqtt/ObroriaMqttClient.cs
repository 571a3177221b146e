/*
 * Wraps an MQTTnet client so the app deals only in its own models. Each Set method attaches one
 * translator to a library event and stores the app handler that translator forwards to, so events
 * raised before the matching Set call reach no app handler. Connect builds WebSocket options
 * carrying authorizer headers and the access token. Connect, publish and subscribe each race a
 * five-second timeout against the caller's token. Subscribe and unsubscribe results are mapped
 * item by item, then rolled up into one overall code with lists of the topics that succeeded and
 * failed.
 */
using System;
using System.Buffers;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Diagnostics.Logger;
using MQTTnet.Formatter;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Api.Client.Models;
using System.Collections.Generic;

namespace Obroria.Mqtt
{
    /// <summary>
    /// Registers its handlers on the library's connected, disconnected and message events, then forwards
    /// translated results to the app handlers given through the Set methods.
    /// </summary>
    public class ObroriaMqttClient : IObroriaMqttClient
    {
        /// <summary>
        /// Creates the library client with an event logger whose messages are written to the
        /// console, so every log line the client emits appears there.
        /// </summary>
        public ObroriaMqttClient()
        {
            IMqttNetLogger logger = new MqttNetEventLogger();
            // The cast succeeds because the logger was created as MqttNetEventLogger just above.
            ObroriaMqttConsoleLogger.ForwardToConsole(logger as MqttNetEventLogger);
            _client = new MqttClientFactory().CreateMqttClient(logger);
        }

        #region Members

        private IObroriaMqttClientConnectedHandler _connectedHandler;
        private IObroriaMqttClientDisconnectedHandler _disconnectedHandler;
        private IObroriaMqttMessageReceivedHandler _messageHandler;
        private IMqttClient _client;
        /// <summary>
        /// Applied to connect, publish and subscribe through a linked token source; unsubscribe and
        /// disconnect get no such limit.
        /// </summary>
        private readonly TimeSpan MQTT_COMMS_TIMEOUT = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Passed to WithTimeout in ConnectAsync, where it sets the library's communication
        /// timeout; no keep-alive period is set on the options.
        /// </summary>
        private readonly TimeSpan MqttConnectionKeepAlivePeriod = TimeSpan.FromSeconds(60);

        public bool IsConnected => _client.IsConnected;

        public MqttClientOptions Options => _client.Options;

        #endregion

        #region Public Methods for IObroriaMqttClient

        //
        // Summary:
        //     This handler will be called when the client is connected to the MQTT broker.
        //
        public void SetConnectHandler(IObroriaMqttClientConnectedHandler handler)
        {
            // Removing before adding keeps the translator attached exactly once, so a second call
            // only swaps the stored handler instead of doubling callbacks.
            _client.ConnectedAsync -= HandleConnectedAsync;
            _client.ConnectedAsync += HandleConnectedAsync;
            _connectedHandler = handler;
        }
        public Task HandleConnectedAsync(MqttClientConnectedEventArgs eventArgs)
        {
            ConnectResultCode eResultCode;
            // Only Success maps to Success; any other library code, for example NotAuthorized, is
            // reported as Failure.
            switch (eventArgs.ConnectResult.ResultCode)
            {
                case MqttClientConnectResultCode.Success:
                    {
                        eResultCode = ConnectResultCode.Success;
                        break;
                    }
                default:
                    eResultCode = ConnectResultCode.Failure;
                    break;
            }
            // If null was passed to SetConnectHandler, this throws when the event fires.
            return _connectedHandler.HandleConnectedAsync(eResultCode);
        }

        //
        // Summary:
        //     This handler will be called when the client is disconnected from the MQTT
        //     broker.
        //
        public void SetDisconnectedHandler(IObroriaMqttClientDisconnectedHandler handler)
        {
            // Same remove-then-add pattern as SetConnectHandler, so repeat calls never attach the
            // translator twice.
            _client.DisconnectedAsync -= HandleDisconnectedAsync;
            _client.DisconnectedAsync += HandleDisconnectedAsync;
            _disconnectedHandler = handler;
        }
        public Task HandleDisconnectedAsync(MqttClientDisconnectedEventArgs eventArgs)
        {
            DisconnectReason reason = DisconnectReason.NormalDisconnect;
            // Only NormalDisconnection maps to NormalDisconnect; every other reason, including
            // server-side and transport causes, becomes OtherError, and the library's exception is
            // passed along unchanged.
            switch (eventArgs.Reason)
            {
                case MqttClientDisconnectReason.NormalDisconnection:
                    reason = DisconnectReason.NormalDisconnect;
                    break;
                default:
                    reason = DisconnectReason.OtherError;
                    break;
            }
            return _disconnectedHandler.HandleDisconnectedAsync(reason, eventArgs.Exception );
        }

        //
        // Summary:
        //     This handler will be called whenever an application message is received from
        //     the MQTT broker.
        //
        public void SetMessageReceivedHandler(IObroriaMqttMessageReceivedHandler handler)
        {
            // Same remove-then-add pattern, so each received message is forwarded once however
            // often this is called.
            _client.ApplicationMessageReceivedAsync -= HandleApplicationMessageReceivedAsync;
            _client.ApplicationMessageReceivedAsync += HandleApplicationMessageReceivedAsync;
            _messageHandler = handler;
        }
        public Task HandleApplicationMessageReceivedAsync(MqttApplicationMessageReceivedEventArgs eventArgs)
        {   
            // The payload is carried twice, as text from ConvertPayloadToString and as a byte copy
            // from ToArray, so consumers can read whichever form they need.
            IncomingMessage retVal = new IncomingMessage()
            {
                Topic = eventArgs.ApplicationMessage.Topic,
                Payload = eventArgs.ApplicationMessage.ConvertPayloadToString(),
                BinaryPayload = eventArgs.ApplicationMessage.Payload.ToArray()
            };
            return _messageHandler.HandleApplicationMessageReceivedAsync(retVal);
        }

        /// <summary>
        /// details supplies the signed WebSocket URL, the authorizer name and the signed token;
        /// these and the access token travel as request headers on the WebSocket connection.
        /// </summary>
        public async Task<ObroriaMqttClientConnectResultCode> ConnectAsync(MqttUrlResult details, string accessToken, CancellationToken token)
        {
            // The attempt stops when either five seconds pass or the caller's token fires,
            // whichever comes first; cancellation surfaces from the awaited call rather than as a
            // Failure code.
            CancellationTokenSource timeoutToken = new CancellationTokenSource(MQTT_COMMS_TIMEOUT);
            CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutToken.Token, token);

            //builder clean for new connection
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // These header names follow the AWS IoT custom authorizer convention for naming the
            // authorizer and carrying its token signature.
            headers.Add("x-amz-customauthorizer-name", details.AuthorizerName);
            headers.Add("x-amz-customauthorizer-signature", details.SignedToken);
            headers.Add("x-obroria-auth-token", accessToken);

            // With clean session the broker keeps no subscriptions between connections, so
            // SubscribeAsync has to be called again after every reconnect.
            MqttClientOptions options = new MqttClientOptionsBuilder()
                                                    .WithWebSocketServer(webSocket => webSocket.WithUri(details.SignedUrl).WithRequestHeaders(headers))
                                                    .WithCleanSession(true)
                                                    .WithTimeout(MqttConnectionKeepAlivePeriod)
                                                    .WithProtocolVersion(MqttProtocolVersion.V311)
                                                    .Build();

            MqttClientConnectResult connectResult = await _client.ConnectAsync(options, linkedCts.Token);
            timeoutToken.Dispose();
            linkedCts.Dispose();
            // Only Success maps to Success; every other library result code becomes Failure.
            return (connectResult.ResultCode == MqttClientConnectResultCode.Success) ? ObroriaMqttClientConnectResultCode.Success : ObroriaMqttClientConnectResultCode.Failure;
        }
        public Task DisconnectAsync()
        {
            return _client.DisconnectAsync();
        }
        public void Dispose()
        {
            _client.Dispose();
        }
        public async Task<ObroriaMqttClientPublishReasonCode> PublishAsync(IncomingMessage applicationMessage, CancellationToken token )
        {
            CancellationTokenSource timeoutToken = new CancellationTokenSource(MQTT_COMMS_TIMEOUT);

            CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutToken.Token, token);
            // QoS is left at the message default of AtMostOnce. Only BinaryPayload is sent (none
            // is sent as empty), and the text Payload is ignored.
            MqttApplicationMessage message = new MqttApplicationMessage()
            {
                Topic = applicationMessage.Topic,
                Payload = new ReadOnlySequence<byte>(applicationMessage.BinaryPayload ?? Array.Empty<byte>())
            };
            // With AtMostOnce the broker sends no acknowledgement, so the reported Success
            // reflects only that the packet was sent.
            MqttClientPublishResult publishTask = await _client.PublishAsync( message, linkedCts.Token );
            timeoutToken.Dispose();
            linkedCts.Dispose();
            // Every reason code other than Success is reported as Failure.
            ObroriaMqttClientPublishReasonCode response = ( publishTask.ReasonCode == MqttClientPublishReasonCode.Success) ? ObroriaMqttClientPublishReasonCode.Success : ObroriaMqttClientPublishReasonCode.Failure;
            return response;
        }


        /// <summary>
        /// Maps each app filter to a library filter in input order. Zero becomes AtMostOnce and One
        /// becomes AtLeastOnce; any other QualityOfService value keeps the AtMostOnce default,
        /// because the switch has no further case. A null array throws when the foreach starts.
        /// </summary>
        public List<MqttTopicFilter> TranslateMqttTopicFilter(ObroriaMqttTopicFilter[] filters)
        {
            List<MqttTopicFilter> retVal = new List<MqttTopicFilter>();
            foreach (ObroriaMqttTopicFilter topic in filters)
            {
                MqttQualityOfServiceLevel qosLevel = MqttQualityOfServiceLevel.AtMostOnce;
                switch (topic.QoS)
                {
                    case QualityOfService.Zero:
                        qosLevel = MqttQualityOfServiceLevel.AtMostOnce;
                        break;
                    case QualityOfService.One:
                        qosLevel = MqttQualityOfServiceLevel.AtLeastOnce;
                        break;
                }
                retVal.Add(new MqttTopicFilter() { Topic = topic.Topic, QualityOfServiceLevel = qosLevel });
            }
            return retVal;
        }

        /// <summary>
        /// Sends all filters in one subscribe request, then turns each per-filter result into an
        /// app item holding the topic and whether it was granted.
        /// </summary>
        public async Task<ObroriaMqttClientSubscribeResult> SubscribeAsync(ObroriaMqttTopicFilter[] filters, CancellationToken token )
        {
            MqttClientSubscribeOptions subscribeOptions = new MqttClientSubscribeOptions();
            subscribeOptions.TopicFilters = TranslateMqttTopicFilter(filters);
            CancellationTokenSource timeoutToken = new CancellationTokenSource(MQTT_COMMS_TIMEOUT);
            CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutToken.Token, token);
            MqttClientSubscribeResult result = await _client.SubscribeAsync(subscribeOptions, linkedCts.Token);
            timeoutToken.Dispose();
            linkedCts.Dispose();
            List<ObroriaMqttClientSubscribeResultItem> items = new List<ObroriaMqttClientSubscribeResultItem>();
            foreach ( MqttClientSubscribeResultItem item in result.Items)
            {
                ObroriaMqttTopicFilter topic = new ObroriaMqttTopicFilter()
                {
                    QoS = (item.TopicFilter.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtMostOnce ) ? QualityOfService.Zero : QualityOfService.One,
                    Topic = item.TopicFilter.Topic
                };
                 items.Add(new ObroriaMqttClientSubscribeResultItem()
                 {
                     Topic = topic,
                     ResultCode = (item.ResultCode == MqttClientSubscribeResultCode.GrantedQoS0
                     || item.ResultCode == MqttClientSubscribeResultCode.GrantedQoS1
                     || item.ResultCode == MqttClientSubscribeResultCode.GrantedQoS2) ? ObroriaMqttClientSubscribeResultCode.Granted : ObroriaMqttClientSubscribeResultCode.Error
                 });
            }
            // The whole request counts as granted only when every filter was.
            List<string> failed = items.Where(i => i.ResultCode != ObroriaMqttClientSubscribeResultCode.Granted).Select(i => i.Topic.Topic).ToList();
            List<string> added = items.Where(i => i.ResultCode == ObroriaMqttClientSubscribeResultCode.Granted).Select(i => i.Topic.Topic).ToList();
            // Example: filters a and b where the broker grants a and refuses b give overall Error,
            // added [a] and failed [b].
            return new ObroriaMqttClientSubscribeResult(failed.Count == 0 ? ObroriaMqttClientSubscribeResultCode.Granted : ObroriaMqttClientSubscribeResultCode.Error, added, failed) { Items = items };
        }
        /// <summary>
        /// Takes no token and sets no five-second limit, so it waits as long as the library does.
        /// </summary>
        public async Task<ObroriaMqttUnsubscribeResult> UnsubscribeAsync(List<string> filters)
        {
            MqttClientUnsubscribeOptions options = new MqttClientUnsubscribeOptions() { TopicFilters = filters };
            MqttClientUnsubscribeResult result = await _client.UnsubscribeAsync(options);
            List<ObroriaMqttUnsubscribeResultItems> items = new List<ObroriaMqttUnsubscribeResultItems>();
            foreach (MqttClientUnsubscribeResultItem item in result.Items)
            {
                items.Add(
                    new ObroriaMqttUnsubscribeResultItems()
                    {
                        ReasonCode = (item.ResultCode == MqttClientUnsubscribeResultCode.Success) ? ObroriaMqttClientUnsubscribeResultCode.Success : ObroriaMqttClientUnsubscribeResultCode.Failure,
                        Topic = item.TopicFilter
                    });
            }
            // The whole request counts as a success only when every filter was removed.
            List<string> remaining = items.Where(i => i.ReasonCode != ObroriaMqttClientUnsubscribeResultCode.Success).Select(i => i.Topic).ToList();
            List<string> removed = items.Where(i => i.ReasonCode == ObroriaMqttClientUnsubscribeResultCode.Success).Select(i => i.Topic).ToList();
            // Example: unsubscribing x and y where only y fails gives Failure, removed [x] and
            // remaining [y].
            return new ObroriaMqttUnsubscribeResult(remaining.Count == 0 ? ObroriaMqttClientUnsubscribeResultCode.Success : ObroriaMqttClientUnsubscribeResultCode.Failure, removed, remaining) { Items = items };
        }

        #endregion
    }
}
