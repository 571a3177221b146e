/*
 * Ignores the skill ID and only cycles the app through its backgrounded and foregrounded handlers.
 */
namespace Obroria.RobotCore.Pairing
{
    public class NullAlexaSkillConnector : IAlexaSkillConnector
    {
        public void ConnectAlexaSkill(string skillId)
        {
            var app = Xamarin.Forms.Application.Current as App;
            app.AppBackgrounded();
            app.AppForegrounded();
        }
    }
}
