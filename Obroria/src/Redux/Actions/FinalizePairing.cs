/*
 * Actions with no data for the outcomes of the final pairing step.
 */
namespace Obroria.Redux.Actions.FinalizePairing
{
    public class CancelFinalizing : ReduxAction
    {
    }

    public class FinalizingFailed : ReduxAction
    {
    }

    public class ProductFailedToConnectToCloud : ReduxAction
    {
    }

    public class QuitFinalizing : ReduxAction
    {
    }
}
