/*
 * One action marking that a language update began for the thing named at construction.
 */
namespace Obroria.Redux.Actions.RobotLanguagePage
{
    public class LanguageUpdateStarted : ReduxAction
    {
        public LanguageUpdateStarted(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }
}
