/*
 * Parses a command-response payload from JSON into a CommandResponse and takes the thing id from
 * the topic segment before mapcontrol. A null deserialization result, or any exception such as
 * malformed JSON, yields None, so the message is dropped instead of failing the stream. The
 * payload is traced only after deserialization succeeds.
 */
using System;
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Models.Things;
using Newtonsoft.Json;
using StructuredLogging;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public class CommandResponseTranslator : ITranslator
    {        
        public Option<IMessage> Translate(IncomingMessage message)
        {
            try
            {
                var dto = JsonConvert.DeserializeObject<CommandResponseDto>(message.Payload);
                StructuredLogger.Trace($"Command response received: {message.Payload}");
                if (dto == null)
                {
                    StructuredLogger.Debug("Disregarding \"Command response\" message as object is null");
                    return Option<IMessage>.None;
                }

                var commandResponseMessage = new CommandResponse
                {
                    CommandId = dto.CommandId,
                    ErrorList = dto.Errors,
                };
                commandResponseMessage.ThingId = MqttHelpers.GetThingFromTopic(message.Topic);
                // The CommandResponse is converted implicitly to Option<IMessage> on return.
                return commandResponseMessage;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error decoding command response: {ex}");
                return Option<IMessage>.None;
            }
        }
    }
}
