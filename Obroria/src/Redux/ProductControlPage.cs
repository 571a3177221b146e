/*
 * Declares the product control page's actions as empty ReduxAction subclasses, so reducers and
 * sagas tell them apart by type alone, and none of them carries data.
 */
namespace Obroria.Redux.ProductControlPage
{
    public class ConnectingToDashFinished : ReduxAction
    {
    }

    public class ConnectingToDashStarted : ReduxAction
    {
    }

    public class DashFactoryResetComplete : ReduxAction
    {
    }

    public class DashFactoryResetNoEcho : ReduxAction
    {
    }

    public class DashFactoryResetSuccess : ReduxAction
    {
    }

    public class DashFirstTimeDone : ReduxAction
    {
    }

    public class ToggleDashReplenishment : ReduxAction
    {
    }
}
