/*
 * Actions for the dismiss state of the dirt bin, filter and air care filter alerts. Each holds a
 * single flag giving the new dismissed value.
 */
namespace Obroria.Redux.Actions.DismissAlert
{
    public class DirtbinStatus : ReduxAction
    {
        public DirtbinStatus(bool isDismissed)
        {
            IsDismissed = isDismissed;
        }

        public bool IsDismissed { get; }
    }

    public class FilterCriticalAirCareStatus : ReduxAction
    {
        public FilterCriticalAirCareStatus(bool isDismissed)
        {
            IsDismissed = isDismissed;
        }

        public bool IsDismissed { get; }
    }

    public class FilterStatus : ReduxAction
    {
        public FilterStatus(bool isDismissed)
        {
            IsDismissed = isDismissed;
        }

        public bool IsDismissed { get; }
    }
}
