/*
 * Rejected shadow responses always translate to no message, so nothing is dispatched.
 */
using Obroria.Mqtt.Models;
using Obroria.Redux;

namespace Obroria.RobotCore.Mqtt.Translators.AirCareTranslators
{
    public class AirCareRejectedShadowTranslator : ITranslator
    {
        public Option<IMessage> Translate(IncomingMessage message)
        {
            return Option<IMessage>.None;
        }
    }
}
