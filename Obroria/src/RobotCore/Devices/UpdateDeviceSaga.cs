/*
 * Joins three reactions into one stream. An update request either sends an operating command, when
 * a new mode is given, or pushes property changes and then refreshes consumable usage. A modal
 * request sends a command and reports the outcome by closing the stop modal. A schedule change is
 * pushed, then copied onto the locally kept thing. SendCommand picks the channel by model type and
 * gives each command a source and an id.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obroria.Mqtt;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Mqtt;
using Obroria.Utils;
using Obroria.VeldeNex;
using StructuredLogging;

namespace Obroria.RobotCore.Devices
{
    /// <summary>
    /// Handles UpdateDeviceRequested and UpdateDeviceRequestedFromModal: sends the changed settings,
    /// or the operating command, to the product. Settings and commands go to the cloud
    /// (PATCH /robot/{thing}); a mapping robot (SpinWave 2) takes its commands over MQTT on
    /// {stage}/{thing}/cmd/req. A failure shows the request's error alert when it has one.
    /// </summary>
    public class UpdateDeviceSaga
    {
        /// <summary>
        /// Sent as the command source of every command built here.
        /// </summary>
        private const string CommandSource = "app";

        private readonly IAppStoreForSagas _store;
        private readonly IDeviceUpdater _deviceUpdater;
        private readonly IThingsService _thingsService;
        private readonly IMqttService _mqttService;
        private readonly IAppConfiguration _appConfiguration;

        public UpdateDeviceSaga(IAppStoreForSagas store, IDeviceUpdater deviceUpdater, IThingsService thingsService, IMqttService mqttService, IAppConfiguration appConfiguration)
        {
            _store = store;
            _deviceUpdater = deviceUpdater;
            _thingsService = thingsService;
            _mqttService = mqttService;
            _appConfiguration = appConfiguration;
        }

        public IObservable<Unit> Build()
        {
            var updates = SagaHelpers.BuildSaga<UpdateDeviceRequested>(_store, async action =>
            {
                try
                {
                    if (action.NewMode.HasValue)
                    {
                        await SendCommand(action.ThingName, action.ModelType, action.NewMode.Value, action.RequestId);
                    }
                    else
                    {
                        await _deviceUpdater.UpdateDevice(action.ThingName, action.Properties);
                        // Usage is refreshed only after the property update succeeded, since a
                        // throw above skips this step.
                        if (action.ConsumableHandler != null)
                            await _thingsService.RefreshDeviceUsage(action.ThingName, action.ConsumableHandler);
                    }
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Failed to update {action.ThingName}: {ex}");
                    // A failed command always qualifies for an alert, a property update only when
                    // the request asks for one. No alert is shown without an error title.
                    var showError = action.NewMode.HasValue || action.ShowErrorOnFailure || action.ShowErrorOnOfflineError;
                    if (showError && !string.IsNullOrEmpty(action.ErrorTitle))
                        _store.Dispatch(new ShowErrorAlert(action.ErrorTitle, action.ErrorDescription));
                }
            });

            var fromModal = SagaHelpers.BuildSaga<UpdateDeviceRequestedFromModal>(_store, async action =>
            {
                try
                {
                    // Modal requests carry no id, so 0 makes SendCommand draw a random one.
                    await SendCommand(action.ThingName, action.ModelType, action.NewMode, 0);
                    _store.Dispatch(new CloseStopModal(true));
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Failed to send {action.NewMode} to {action.ThingName}: {ex}");
                    _store.Dispatch(new CloseStopModal(false));
                }
            });

            // A schedule switched on or off: the whole set of cleanings goes to the robot.
            var schedules = SagaHelpers.BuildSaga<Redux.Actions.ProductControl.UpdateDeviceSchedule>(_store, async action =>
            {
                try
                {
                    await _deviceUpdater.UpdateDevice(action.ThingName, action.Update);
                    // Kept with the thing too, as a saved schedule is: a shadow update rebuilds the device from what is kept.
                    var device = _thingsService.GetThing(action.ThingName);
                    // Only reached once the update succeeded, so the local schedule does not
                    // change when the send fails.
                    device.Cleanings = action.Update.userConfig.schedule;
                    _thingsService.UpdateThingLocally(device);
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Failed to update the schedules of {action.ThingName}: {ex}");
                }
            });

            return Observable.Merge(updates, fromModal, schedules);
        }

        private async Task SendCommand(string thingName, ModelType modelType, OperationCommandType newMode, int requestId)
        {
            // Serializing the enum gives a quoted JSON string when it is written by name, and
            // trimming the quotes leaves the bare value. A numeric form has no quotes to trim.
            var state = JsonConvert.SerializeObject(newMode).Trim('"');
            // 0 means no id was given. Random.Next returns a value from 0 up to int.MaxValue - 1,
            // so the drawn id can itself be 0.
            var commandId = requestId != 0 ? requestId : new Random().Next();
            if (modelType == ModelType.SpinWave2)
            {
                var command = new RobotV3Command { CommandId = commandId, State = state, CommandSource = CommandSource };
                // A false from the publish becomes an exception, so callers handle MQTT and cloud
                // failures the same way.
                if (!await _mqttService.PublishToTopic(MqttHelpers.MqttCommandTopic(thingName, _appConfiguration.GetApiStage()), command))
                    throw new DeviceUpdateFailedException();
            }
            else
            {
                // The anonymous wrapper puts the command under a "command" key of the update.
                await _deviceUpdater.UpdateDevice(thingName, new { command = new RobotCommand { CommandId = commandId, State = state, CommandSource = CommandSource } });
            }
        }
    }
}
