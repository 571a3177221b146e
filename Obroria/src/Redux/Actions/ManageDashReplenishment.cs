/*
 * Actions from the replenishment management screen. Deregistered carries nothing, while the
 * settings choice carries the thing name given at construction.
 */
namespace Obroria.Redux.Actions.ManageDashReplenishment
{
    public class Deregistered : ReduxAction
    {
    }

    public class ManageSettingsSelected : ReduxAction
    {
        public ManageSettingsSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }
}
