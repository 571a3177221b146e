/*
 * Kinds of command response; MapControlResponse is the only member.
 */
namespace Obroria.RobotCore.Mqtt.Translators
{
    public enum CommandResponseType
    {
        MapControlResponse
    }
}
