/*
 * Startup actions. They cover adding a debug product, and loading sync devices between a started
 * and a finished signal. Others select the last selected device by Guid, or belong to the skip
 * setup and use app steps.
 */
using Obroria.RobotCore.Models;
using System;
using System.Collections.Generic;

namespace Obroria.Redux.Initialize
{
    public class AddDebugProduct : ReduxAction
    {
    }

    public class AddObroriaSyncDevices : ReduxAction
    {
        public AddObroriaSyncDevices(IReadOnlyList<ConnectedDevice> things)
        {
            // The read-only list is stored by reference, so a caller that also holds it as a
            // mutable list can still change its contents.
            Things = things;
        }

        public IReadOnlyList<ConnectedDevice> Things { get; }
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
            // Guid is a value type, so the identifier is copied into the action, and later changes
            // to the caller's variable do not affect it.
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
