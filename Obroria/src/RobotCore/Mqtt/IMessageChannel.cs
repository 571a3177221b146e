/*
 * Exposes MQTT traffic as separate typed observable streams for full device updates, deltas,
 * air-care telemetry, mapping messages and command responses.
 */
using System;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Mqtt.Translators;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;

namespace Obroria.RobotCore.Mqtt
{
    /// <summary>
    /// Public contract for MQTT communication channels.
    /// </summary>
    public interface IMessageChannel
    {
        IObservable<UpdateDeviceMessage> DeviceUpdatesObservable { get; }

        IObservable<DeviceDeltaMessage> DeviceDeltaObservable { get; }

        IObservable<AirCareTelemetryMessage> AirCareTelemetryObservable { get; }

        IObservable<MappingMessage> MappingObservable { get; }

        IObservable<CommandResponse> CommandResponseObservable { get; }

        /// <summary>
        /// Associates a thing name with a ProductType on this channel.
        /// </summary>
        void RegisterProductType(string thingName, ProductType productType);
    }
}
