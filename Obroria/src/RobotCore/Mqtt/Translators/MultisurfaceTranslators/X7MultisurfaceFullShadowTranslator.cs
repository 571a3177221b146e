/*
 * Turns an incoming MQTT message that carries an X7 multisurface shadow payload into an
 * UpdateDeviceMessage describing the connected device. The thing name comes from the topic, the
 * payload is deserialized with Json.NET, and each device field is read through null-conditional
 * chains that fall back to defaults. Any exception in deserializing or mapping is logged and
 * reported to analytics. In that case the result is still an UpdateDeviceMessage, but it has an
 * empty payload and carries the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Mqtt.Managers;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.Utils;
using Newtonsoft.Json;
using Obroria.Redux;
using StructuredLogging;

namespace Obroria.RobotCore.Mqtt.Translators.MultisurfaceTranslators
{
    public class X7MultisurfaceFullShadowTranslator : ITranslator
    {
        private readonly IAnalyticsService _analyticsService;

        public X7MultisurfaceFullShadowTranslator(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }
        public Option<IMessage> Translate(IncomingMessage message)
        {
            // Read outside the try block so that the success and failure results both carry the
            // thing name; an exception thrown here is not caught by this method.
            var thingName = MqttHelpers.GetThingFromTopic(message.Topic);
            try
            {
                // A JSON null payload deserializes to null, and every chain below then falls to
                // its default: not connected, no bin or tank, not charging, and the
                // BatteryState.Full fallback handed to ConvertToEnum.
                var stateMessage = JsonConvert.DeserializeObject<X7MultisurfaceShadow>(message.Payload);
                StructuredLogger.Trace($"Multisurface shadow/get/accepted received: {message.Payload}");
                // ErrorCode takes only the first error detail, while ErrorCodeList takes all of
                // them; an empty detail list gives string.Empty and an empty list. OperationMode
                // is always ConnectedToMqtt whatever the shadow says, and the firmware versions
                // stay null when no entry of that type is found.
                var incomingMessage = new UpdateDeviceMessage
                {
                    ThingId = thingName,
                    Payload = new ConnectedDevice
                    {
                        ThingName = thingName,
                        IsConnected = stateMessage?.State?.ReportedState?.State?.WifiState?.ConnectedToCloud ?? false,
                        BatteryStatus = EnumUtils<BatteryState>.ConvertToEnum(stateMessage?.State?.ReportedState?.State?.Battery?.BatteryState, BatteryState.Full),
                        DirtBinFull = stateMessage?.State?.ReportedState?.State?.DirtBin?.IsFull ?? false,
                        DirtBinPresent = stateMessage?.State?.ReportedState?.State?.DirtBin?.IsPresent ?? false,
                        CleanTankFull = stateMessage?.State?.ReportedState?.State?.CleanTankStatus?.IsFull ?? false,
                        CleanTankPresent = stateMessage?.State?.ReportedState?.State?.CleanTankStatus?.IsPresent ?? false,
                        IsSubscribedToMqtt = stateMessage?.State?.ReportedState?.State?.WifiState?.IsMobileDeviceConnected ?? false,
                        ErrorCode = stateMessage?.State?.ReportedState?.State?.ErrorDetails?.FirstOrDefault()?.ErrorCode ?? string.Empty,
                        ErrorCodeList = stateMessage?.State?.ReportedState?.State?.ErrorDetails?.Select(x => x.ErrorCode).ToList() ?? new List<string>(),
                        IsCharging = stateMessage?.State?.ReportedState?.State?.Battery?.IsCharging ?? false,
                        OperationMode = OperationStatusType.ConnectedToMqtt,
                        FirmwareWifiVersion = stateMessage?.State?.ReportedState?.FirmwareVersionInfo
                                                                 ?.FindFirmwareInfoByType(Models.Things.FirmwareType
                                                                                               .Wifi)?.FirmwareVersion,
                        FirmwareMainVersion = stateMessage?.State?.ReportedState?.FirmwareVersionInfo
                                                                 ?.FindFirmwareInfoByType(Models.Things.FirmwareType
                                                                                               .Main)?.FirmwareVersion
                    },
                    Topic = message.Topic
                };

                return incomingMessage;
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error decoding shadow: {ex}");
                // The analytics event and the error report are both tagged with the same X7 full
                // shadow failure constant, so the two can be matched.
                _analyticsService.TrackEvent(AnalyticsConstants.Mqtt.Shadow,
                                             AnalyticsConstants.Mqtt.X7FullShadowTranslatorFail,
                                             $"E: {ex}");
                _analyticsService.TrackError(ex, new Dictionary<string, string>
                {
                    {AnalyticsConstants.Mqtt.Shadow,  AnalyticsConstants.Mqtt.X7FullShadowTranslatorFail}
                });

                // The failure still produces a message for this thing and topic, holding the
                // exception in place of device data.
                var incomingMessage = new UpdateDeviceMessage
                {
                    ThingId = thingName,
                    Payload = Option<ConnectedDevice>.None,
                    Topic = message.Topic,
                    PayloadParsingError = ex
                };

                return incomingMessage;

            }
        }
    }
}
