/*
 * Turns power, fan speed, display and telemetry requests for an air purifier into shadow updates
 * over MQTT. Each public method fills one part of an AirCareCommand, with fan and display levels
 * mapped to strings through the mapper. SendCommand wraps that command as the shadow's desired
 * command and publishes it.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Obroria.Mqtt;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Shadows.Common;
using StructuredLogging;

namespace Obroria.RobotCore.Devices.Updaters
{
    /// <summary>
    /// Sends an air purifier its commands as the desired command of its shadow.
    /// </summary>
    public class AircareDeviceUpdater : DeviceUpdater, IAircareDeviceUpdater
    {
        private readonly IMqttService _mqttService;

        public AircareDeviceUpdater(IObroriaApi obroriaApi, IThingsService thingsService, IMapper mapper, IMqttService mqttService)
            : base(obroriaApi, thingsService, mapper)
        {
            _mqttService = mqttService;
        }

        public Task UpdatePowerState(string thingName, bool isOn)
            => SendCommand(thingName, new AirCareCommand { PowerOnUnit = isOn });

        public Task UpdateFanSpeed(string thingName, AirFanPowerLevel fanPowerLevel)
            => SendCommand(thingName, new AirCareCommand { Mode = new AirCareMode { FanSpeedSetting = _mapper.Map<string>(fanPowerLevel) } });

        public Task UpdateDisplayIntensity(string thingName, DisplayIntensity displayIntensity)
            => SendCommand(thingName, new AirCareCommand { Display = new AirCareDisplay { DisplayMode = _mapper.Map<string>(displayIntensity) } });

        /// <summary>
        /// Sent without waiting; a failure is only logged.
        /// </summary>
        public void UpdateTelemetryRate(string thingName, TimeSpan updateRate)
        {
            // The cast truncates TotalSeconds, so 2.9 seconds is sent as 2. Nothing awaits the
            // send, so the continuation runs only on a fault and logs it.
            _ = SendCommand(thingName, new AirCareCommand { Telemetry = new TelemetryStream { UpdateRateInSeconds = (int)updateRate.TotalSeconds } })
                .ContinueWith(task => StructuredLogger.Warn($"Telemetry rate of {thingName} not sent: {task.Exception?.GetBaseException().Message}"),
                    TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task SendCommand(string thingName, AirCareCommand command)
        {
            var update = new AirCareShadow { State = new AirCareShadowState { DesiredState = new AirCareDesiredState { Command = command } } };
            // A false publish result becomes an exception inside the async method, so it surfaces
            // as a faulted task rather than a synchronous throw.
            if (!await _mqttService.PublishShadowUpdate(thingName, update))
                throw new DeviceUpdateFailedException();
        }
    }
}
