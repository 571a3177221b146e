/*
 * Translates an IncomingMessage into an Option of IMessage, which may be empty.
 */
using Obroria.Mqtt.Models;
using Obroria.Redux;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public interface ITranslator
    {
        Option<IMessage> Translate(IncomingMessage message);
    }
}
