/*
 * One action asking to name the robot. It carries a default name string.
 */
namespace Obroria.Redux.Actions.Provisioning
{
    public class NameRobotRequested : ReduxAction
    {
        public NameRobotRequested(string defaultName)
        {
            DefaultName = defaultName;
        }

        public string DefaultName { get; }
    }
}
