/*
 * Page actions: choosing to manage a durable, identified by thing name, and showing the user
 * experience request modal.
 */
namespace Obroria.Redux.Actions.ProductControlPage
{
    public class ManageDurableSelected : ReduxAction
    {
        public ManageDurableSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class ShowUserExperienceRequestModal : ReduxAction
    {
    }
}
