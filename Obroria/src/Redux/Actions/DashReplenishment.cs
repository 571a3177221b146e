/*
 * Action with no data for moving on from the replenishment screen.
 */
namespace Obroria.Redux.Actions.DashReplenishment
{
    public class NextSelected : ReduxAction
    {
    }
}
