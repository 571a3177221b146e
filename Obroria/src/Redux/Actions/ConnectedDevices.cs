/*
 * Actions for controlling, scheduling, resetting and removing a paired device. Each carries the
 * device's thing name and model type where it targets one. UpdateDeviceRequested has two
 * constructors, one for a mode command and one for a property update. Each sets only its own group
 * of members, and the other group keeps its default values.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;

namespace Obroria.Redux.Actions.ConnectedDevices
{
    public class CloseResetModal : ReduxAction
    {
    }

    public class CloseSchedulePage : ReduxAction
    {
        /// <summary>
        /// Saved tells the receiver whether the schedule was stored before the page closed.
        /// </summary>
        public CloseSchedulePage(bool saved)
        {
            Saved = saved;
        }

        public bool Saved { get; }
    }

    public class CloseStopModal : ReduxAction
    {
        public CloseStopModal(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }

    public class DeleteDeviceRequested : ReduxAction
    {
        /// <summary>
        /// The same action covers a plain removal and a factory reset; IsFactoryReset tells them
        /// apart, and DeleteDeviceSuccess carries it forward.
        /// </summary>
        public DeleteDeviceRequested(string thingName, ModelType currentModelType, bool isFactoryReset)
        {
            ThingName = thingName;
            CurrentModelType = currentModelType;
            IsFactoryReset = isFactoryReset;
        }

        public string ThingName { get; }

        public ModelType CurrentModelType { get; }

        public bool IsFactoryReset { get; }
    }

    public class DeleteDeviceSuccess : ReduxAction
    {
        public DeleteDeviceSuccess(bool isFactoryReset)
        {
            IsFactoryReset = isFactoryReset;
        }

        public bool IsFactoryReset { get; }
    }

    /// <summary>
    /// Holds the full timezone list together with the phone's own timezone, for preselecting it.
    /// </summary>
    public class TimezoneListRetrieved : ReduxAction
    {
        public TimezoneListRetrieved(string[] timezoneList, string timezoneOnPhone)
        {
            TimezoneList = timezoneList;
            TimezoneOnPhone = timezoneOnPhone;
        }

        public string[] TimezoneList { get; }

        public string TimezoneOnPhone { get; }
    }

    public class UpdateDeviceRequested : ReduxAction
    {
        /// <summary>
        /// The mode constructor: Properties stays null, and every display flag from the other
        /// constructor stays false. RequestId defaults to 0 when not given.
        /// </summary>
        public UpdateDeviceRequested(OperationCommandType newMode, string thingName, ModelType modelType, bool cleanWhenCanceled, bool badScheduleOverride, bool fromUser, string errorTitle = null, string errorDescription = null, int requestId = 0)
        {
            NewMode = newMode;
            ThingName = thingName;
            ModelType = modelType;
            CleanWhenCanceled = cleanWhenCanceled;
            BadScheduleOverride = badScheduleOverride;
            FromUser = fromUser;
            ErrorTitle = errorTitle;
            ErrorDescription = errorDescription;
            RequestId = requestId;
        }

        /// <summary>
        /// The property constructor: NewMode stays null, and CleanWhenCanceled,
        /// BadScheduleOverride, FromUser and RequestId keep their defaults of false and 0.
        /// </summary>
        public UpdateDeviceRequested(object properties, string thingName, ModelType modelType, bool scrollToTopOnSuccess, bool showErrorOnFailure, bool showErrorOnOfflineError, string errorTitle = null, string errorDescription = null, bool shouldPreventUserFromConfiguring = false, UsageConsumableItem consumableHandler = null)
        {
            Properties = properties;
            ThingName = thingName;
            ModelType = modelType;
            ScrollToTopOnSuccess = scrollToTopOnSuccess;
            ShowErrorOnFailure = showErrorOnFailure;
            ShowErrorOnOfflineError = showErrorOnOfflineError;
            ErrorTitle = errorTitle;
            ErrorDescription = errorDescription;
            ShouldPreventUserFromConfiguring = shouldPreventUserFromConfiguring;
            ConsumableHandler = consumableHandler;
        }

        /// <summary>
        /// Nullable so a receiver can tell a mode command, where it has a value, from a property
        /// update, where it is null.
        /// </summary>
        public OperationCommandType? NewMode { get; }

        /// <summary>
        /// An untyped payload, set only by the property constructor.
        /// </summary>
        public object Properties { get; }

        public string ThingName { get; }

        public ModelType ModelType { get; }

        public bool CleanWhenCanceled { get; }

        public bool BadScheduleOverride { get; }

        public bool FromUser { get; }

        public int RequestId { get; }

        public bool ScrollToTopOnSuccess { get; }

        public bool ShowErrorOnFailure { get; }

        public bool ShowErrorOnOfflineError { get; }

        public string ErrorTitle { get; }

        public string ErrorDescription { get; }

        public bool ShouldPreventUserFromConfiguring { get; }

        public UsageConsumableItem ConsumableHandler { get; }
    }

    /// <summary>
    /// Unlike UpdateDeviceRequested, NewMode here is never null, since the only constructor
    /// requires it.
    /// </summary>
    public class UpdateDeviceRequestedFromModal : ReduxAction
    {
        public UpdateDeviceRequestedFromModal(OperationCommandType newMode, string thingName, ModelType modelType)
        {
            NewMode = newMode;
            ThingName = thingName;
            ModelType = modelType;
        }

        public OperationCommandType NewMode { get; }

        public string ThingName { get; }

        public ModelType ModelType { get; }
    }
}
