/*
 * Carries a complete device snapshot for one thing. Payload holds the decoded ConnectedDevice, and
 * PayloadParsingError holds the exception when decoding failed.
 */
using Obroria.Redux;
using Obroria.RobotCore.Models;
using Newtonsoft.Json;
using System;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public class UpdateDeviceMessage : IMessage
    {
        public DeviceMessageType MessageType => DeviceMessageType.CompleteDeviceMessage;
        public string ThingId { get; set; }
        public string Topic { get; set; }
        public Option<ConnectedDevice> Payload;
        public Option<Exception> PayloadParsingError;
    }
}
