/*
 * Extends IDeviceUpdater with air-care controls for power, fan speed, display intensity and
 * telemetry rate.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.Models;

namespace Obroria.RobotCore.Devices.Updaters
{
    public interface IAircareDeviceUpdater : IDeviceUpdater
    {
        Task UpdatePowerState(string thingName, bool isOn);

        Task UpdateFanSpeed(string thingName, AirFanPowerLevel fanPowerLevel);

        Task UpdateDisplayIntensity(string thingName, DisplayIntensity displayIntensity);

        /// <summary>
        /// Returns void rather than a Task, so callers have nothing to await.
        /// </summary>
        void UpdateTelemetryRate(string thingName, TimeSpan updateRate);
    }
}
