/*
 * Actions from the durable management page: a Wi-Fi change success signal with no payload, and two
 * selections. Each selection names a thing and may also carry a base model number.
 */
namespace Obroria.Redux.Actions.ManageDurablePage
{
    public class ChangeWiFiSuccess : ReduxAction
    {
    }

    public class ManageDashReplenishmentSelected : ReduxAction
    {
        /// <summary>
        /// baseModelNumber defaults to null, so callers that know only the thing name can leave it
        /// out, and receivers must allow a null BaseModelNumber. SetUpDashReplenishmentSelected
        /// uses the same default.
        /// </summary>
        public ManageDashReplenishmentSelected(string thingName, string baseModelNumber = null)
        {
            ThingName = thingName;
            BaseModelNumber = baseModelNumber;
        }

        public string ThingName { get; }

        public string BaseModelNumber { get; }
    }

    public class SetUpDashReplenishmentSelected : ReduxAction
    {
        public SetUpDashReplenishmentSelected(string thingName, string baseModelNumber = null)
        {
            ThingName = thingName;
            BaseModelNumber = baseModelNumber;
        }

        public string ThingName { get; }

        public string BaseModelNumber { get; }
    }
}
