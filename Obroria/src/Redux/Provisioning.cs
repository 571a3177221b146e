/*
 * Declares the provisioning flow's actions as ReduxAction subclasses. Most of them carry no data;
 * ShowSetUpProduct carries one flag, and its subclass ShowSetUpProductAlreadySetupPage passes that
 * flag through unchanged.
 */
namespace Obroria.Redux.Provisioning
{
    public class ConnectedDeviceWifiConnectSucceeded : ReduxAction
    {
    }

    public class ConnectionSuccessfulTimerElapsed : ReduxAction
    {
    }

    public class FirmwareUpdateSucceeded : ReduxAction
    {
    }

    public class GettingCapabilities : ReduxAction
    {
    }

    public class LineOfSight : ReduxAction
    {
    }

    public class R5FinalizingComplete : ReduxAction
    {
    }

    public class ShowSetUpProduct : ReduxAction
    {
        public ShowSetUpProduct(bool shouldPush)
        {
            ShouldPush = shouldPush;
        }

        /// <summary>
        /// Set only in the constructor and read-only after, so one action instance keeps the same
        /// value wherever it is handled.
        /// </summary>
        public bool ShouldPush { get; }
    }

    public class ShowSetUpProductAlreadySetupPage : ShowSetUpProduct
    {
        public ShowSetUpProductAlreadySetupPage(bool shouldPush)
            : base(shouldPush)
        {
        }
    }
}
