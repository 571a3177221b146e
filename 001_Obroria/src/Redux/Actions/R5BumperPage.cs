using Obroria.RobotCore.Content.Models;
using System;

namespace Obroria.Redux.Actions.R5BumperPage
{
    public class AddDebugProduct : ReduxAction
    {
    }

    public class AddObroriaSyncDevices : ReduxAction
    {
        public AddObroriaSyncDevices(object things)
        {
            Things = things;
        }

        public object Things { get; }
    }

    public class BackTapped : ReduxAction
    {
        public bool Handled { get; set; }
    }

    public class ConnectedDeviceWifiConnectSucceeded : ReduxAction
    {
    }

    public class ConnectingToDashFinished : ReduxAction
    {
    }

    public class ConnectingToDashStarted : ReduxAction
    {
    }

    public class ConnectionSuccessfulTimerElapsed : ReduxAction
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

    public class DashReplenishmentConnectedSuccess : ReduxAction
    {
    }

    public class FirmwareUpdateSucceeded : ReduxAction
    {
    }

    public class GettingCapabilities : ReduxAction
    {
    }

    public class GettingObroriaSyncDevicesFinished : ReduxAction
    {
    }

    public class GettingObroriaSyncDevicesStarted : ReduxAction
    {
    }

    public class LineOfSight : ReduxAction
    {
    }

    public class R5FinalizingComplete : ReduxAction
    {
    }

    public class SelectDevice : ReduxAction
    {
        public SelectDevice(Guid lastSelectedGuid)
        {
            LastSelectedGuid = lastSelectedGuid;
        }

        public Guid LastSelectedGuid { get; }
    }

    public class ShowPlugR5Page : ReduxAction
    {
    }

    public class ShowR5BumperPage : ReduxAction
    {
        public ShowR5BumperPage(ModelType modelType)
        {
            ModelType = modelType;
        }

        public ModelType ModelType { get; }
    }

    public class ShowSetUpProduct : ReduxAction
    {
        public bool ShouldPush { get; }
    }

    public class ShowSetUpProductAlreadySetupPage : ReduxAction
    {
    }

    public class ShowSkipSetupPage : ReduxAction
    {
    }

    public class SkipSetupSelected : ReduxAction
    {
    }

    public class ToggleDashReplenishment : ReduxAction
    {
    }

    public class UseApp : ReduxAction
    {
    }

    public class UseAppFinished : ReduxAction
    {
    }
}
