using System;

namespace Obroria.Redux.Initialize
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

    public class GettingObroriaSyncDevicesFinished : ReduxAction
    {
    }

    public class GettingObroriaSyncDevicesStarted : ReduxAction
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

    public class ShowSkipSetupPage : ReduxAction
    {
    }

    public class SkipSetupSelected : ReduxAction
    {
    }

    public class UseApp : ReduxAction
    {
    }

    public class UseAppFinished : ReduxAction
    {
    }
}
