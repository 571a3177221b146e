/*
 * Turns an accepted shadow update for a multisurface device into an UpdateDeviceMessage that
 * carries a complete ConnectedDevice snapshot for the thing named in the topic. The JSON payload
 * is deserialized, and an update with no reported status is dropped by returning None. If anything
 * in the decode throws, the error is logged and sent to the analytics service twice. The method
 * then still returns a message for that thing, with an empty payload and the exception attached,
 * so downstream code sees the failure instead of nothing.
 */
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Things;
using Obroria.Utils;
using Newtonsoft.Json;
using StructuredLogging;
using System;
using System.Collections.Generic;

namespace Obroria.RobotCore.Mqtt.Translators.MultisurfaceTranslators
{
    public class CW3MultisurfaceShadowTranslator : ITranslator
    {
        private readonly IAnalyticsService _analyticsService;

        public CW3MultisurfaceShadowTranslator(IAnalyticsService analyticsService) 
        {
            _analyticsService = analyticsService;
        }

        public Option<IMessage> Translate(IncomingMessage message)
        {
            // Read before the try so the catch path can still address its error message to this
            // thing.
            var thingName = MqttHelpers.GetThingFromTopic(message.Topic);

            try
            {
                var shadow = JsonConvert.DeserializeObject<CW3MultisurfaceShadow>(message.Payload);
                StructuredLogger.Trace($"Multisurface shadow/update/accepted : {message.Payload}");

                // A null shadow, a null State or a null status all lead to the update being
                // discarded.
                if (shadow?.State?.ReportedState.Status == null)
                {
                    StructuredLogger.Debug("Disregarding Multisurface shadow update message as reported state is null");
                    return Option<IMessage>.None;
                }

                var status = shadow.State.ReportedState.Status;
                // With no battery block, the battery state is Full, the level is 0 and charging is
                // false. A present but unrecognised state string is passed to ConvertToEnum with
                // Full as its fallback. Dirt bin flags compare with true, so a null flag counts as
                // false, and null Errors become an empty list.
                var delta = new ConnectedDevice
                {
                    IsConnected = status.Connected,
                    BatteryStatus = status.Battery == null ? BatteryState.Full : EnumUtils<BatteryState>.ConvertToEnum(status.Battery.State, BatteryState.Full),
                    IsCharging = status.Battery?.IsCharging ?? false,
                    FirmwareWifiVersion = status.Version.WiFi,
                    BatteryLevel = status.Battery == null ? 0 : Convert.ToInt32(status.Battery.Level),
                    DirtBinFull = status.Dirtbin.IsFull == true,
                    DirtBinPresent = status.Dirtbin.IsPresent == true,
                    ThingName = thingName,
                    ErrorCodeList = status?.Errors ?? new List<string>()
                };

                // This message's type is CompleteDeviceMessage, so every field of the snapshot
                // replaces the stored device state, not just the ones that changed.
                return new UpdateDeviceMessage
                {
                    Topic = message.Topic,
                    ThingId = thingName,
                    Payload = delta
                };
            }
            catch(Exception ex)
            {
                StructuredLogger.Error($"Error decoding shadow: {ex}");
                // Sends an event with the exception text, then the error itself tagged with the
                // same constants.
                _analyticsService.TrackEvent(AnalyticsConstants.Mqtt.Shadow, AnalyticsConstants.Mqtt.CW3FullShadowTranslatorFail, $"E: {ex}");
                _analyticsService.TrackError(ex, new Dictionary<string, string> { { AnalyticsConstants.Mqtt.Shadow, AnalyticsConstants.Mqtt.CW3FullShadowTranslatorFail } });
                // An empty payload paired with PayloadParsingError marks the decode failure for
                // this thing.
                return new UpdateDeviceMessage
                {
                    Topic = message.Topic,
                    ThingId = thingName,
                    Payload = Option<ConnectedDevice>.None,
                    PayloadParsingError = ex
                };
            }
        }
	}
}
