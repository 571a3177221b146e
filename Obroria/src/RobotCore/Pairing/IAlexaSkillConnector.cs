/*
 * Connects the skill that has the given skill id and returns nothing.
 */
namespace Obroria.RobotCore.Pairing
{
    public interface IAlexaSkillConnector
    {
        void ConnectAlexaSkill(string skillId);
    }
}
