/*
 * Mutable result of a command sent to a device, holding the thing id, the command id and any
 * errors reported.
 */
using System.Collections.Generic;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public class CommandResponse : IMessage
    {
        public string ThingId;
        public int CommandId;
        public CommandResponseType ResponseType;
        public List<string> ErrorList;

        public DeviceMessageType MessageType => DeviceMessageType.CommandResponse;
    }
}
