using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Obroria.Fake;
using Obroria.Mqtt.Models;
using Obroria.Extensions;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Mqtt;
using Obroria.Utils;
using MQTTnet;
using MQTTnet.Adapter;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using MQTTnet.Server;
using RobSharper.Ros.MessageEssentials;
using static StructuredLogging.StructuredLogger;

namespace Obroria.Mqtt
{
    /// <summary>
    /// This class wraps the MQTT.net server and is used by the ObroriaMqttClient.
    /// See https://github.com/chkr1011/MQTTnet/wiki/Clients for more references.
    /// </summary>
    public class ObroriaMqttBroker: IDisposable
    {
        private readonly MqttServer _broker;
        private readonly MqttServerOptions _mqttServerOptions;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ObroriaCloud _obroriaCloud;
        private int _connectedClientCount;

        public ObroriaMqttBroker(IAppConfiguration appConfiguration, ObroriaCloud obroriaCloud)
        {
            _appConfiguration = appConfiguration;
            _obroriaCloud = obroriaCloud;
            // The server is created here but only listens after Run, on port 9000 of the default
            // endpoint.
            _mqttServerOptions = new MqttServerOptions
            {
                DefaultEndpointOptions = { IsEnabled = true, Port = 9000 },
            };
            _broker = new MqttServerFactory().CreateMqttServer(_mqttServerOptions);
        }

        private async void ApplicationMessageReceivedHandler(object sender, MqttApplicationMessageReceivedEventArgs e)
        {
           
            IncomingMessage message = CreateIncomingMessage(e.ApplicationMessage);

            // The trace decodes the payload with the same Encoding.Default used by
            // CreateIncomingMessage.
            Trace("MQTT broker received message: " + Encoding.Default.GetString(e.ApplicationMessage.Payload));
        }

        public async Task Run()
        {
            await _broker.StartAsync();
        }

        public async Task Stop()
        {
            await _broker.StopAsync();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The payload is sent as text under the given topic. QoS and retain are left at the
        /// builder defaults.
        /// </summary>
        public async Task PublishMessage(string topic, string payload)
        {
            var message = new MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(payload)
                .Build();

            // This is published by the server itself, so subscribed clients receive it without any
            // client publishing it.
            await _broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(message));
        }

        public int ConnectionCount()
        {
            return _connectedClientCount;
        }

        /// <summary>
        /// This method takes in an <see cref="MqttApplicationMessage"/> and creates an <see cref="IncomingMessage"/>. In order to create
        /// an Incoming Message it also formats the topic of the incoming message and gets the device serial from the topic to create the
        /// payload.
        /// </summary>
        /// <param name="message"> A <see cref="MqttApplicationMessage"/> that is the message that the MQTT Client receives.</param>
        /// <returns> This returns an <see cref="IncomingMessage"/> model with the correct topic and payload.</returns>
        private IncomingMessage CreateIncomingMessage(MqttApplicationMessage message)
        {
            // Get Device Serial from a wildcard mapped with device serial, shadow messages contain serial in topic
            string deviceSerial = message.Topic.DeviceSerialFromTopic();
            // Remove serial number from topic to fit MQTT formatted topic structure
            string formattedTopic = message.Topic.FormattedTopic(deviceSerial);
            // Decode the payload as text
            string payload = Encoding.Default.GetString(message.Payload);
           
            // The returned topic has the serial removed, so one topic pattern covers every device.
            // The serial is used only for that removal.
            return new IncomingMessage() { Topic = formattedTopic, Payload = payload };
        }

        /// <summary>
        /// Builds a reply shaped like a device shadow get-accepted message, with the device's
        /// OperationMode as the reported robot state. For serial ABC1 the topic field reads
        /// $aws/things/ABC1/shadow/get/accepted.
        /// </summary>
        private string CreatePayload(string serialNumber)
        {
            ObroriaCloudDevice device = _obroriaCloud.GetDevice(serialNumber);
            var cleanActive = device.OperationMode;
            var reportedState = new
            {
                payload = new
                {
                    state = new
                    {
                        reported = new
                        {
                            robot = new
                            {
                                state = cleanActive
                            }
                        }
                    }
                },
                topic = $"$aws/things/{serialNumber}/shadow/get/accepted",
            }.ToJson();
            return reportedState;
        }
    }
}
