/*
 * Converts an accepted full-shadow JSON payload for an AirCare thing into an UpdateDeviceMessage
 * carrying a ConnectedDevice built from the reported state and command sections. The thing name is
 * read from the topic before parsing, so the failure path can still tag its message with it. If
 * parsing or mapping throws, the error is logged, reported to analytics as both an event and an
 * error, and the same message type is returned with no payload and the exception attached.
 */
using System;
using System.Linq;
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Things;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Mqtt.Translators.AirCareTranslators
{
    public class AirCareFullShadowTranslator : ITranslator
    {
        private readonly IAnalyticsService _analyticsService;
        
        public AirCareFullShadowTranslator(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }
        
        public Option<IMessage> Translate(IncomingMessage message)
        {
            // Sits outside the try block, so an exception here is not caught by this method.
            var thingName = MqttHelpers.GetThingFromTopic(message.Topic);

            try
            {
                var response = JsonConvert.DeserializeObject<AirCareShadow>(message.Payload);
                StructuredLogging.StructuredLogger.Trace($"Aircare shadow/get/accepted received: {message.Payload}");

                // Every path is null-conditional, so a JSON "null" body or missing sections still
                // produce a device: flags default to false, strings to empty and the error list to
                // empty. The two firmware versions have no fallback and stay null when absent.
                var device = new ConnectedDevice
                {
                    ThingName = thingName,
                    IsConnected = response?.State?.ReportedState?.State?.WifiState?.ConnectedToCloud ?? false,
                    DeviceState = new ConnectedDeviceState
                    {
                        PoweredOnState = response?.State?.ReportedState?.State?.UnitState ?? string.Empty,
                        DisplayBrightness = response?.State?.ReportedState?.State?.Display?.DisplayMode ?? string.Empty,
                        FanPowerLevel = response?.State?.ReportedState?.State?.Mode?.FanSetting ?? string.Empty
                    },
                    DeviceCommand = new ConnectedDeviceCommand
                    {
                        FanPowerLevel = response?.State?.ReportedState?.Command?.Mode?.FanSpeedSetting ?? string.Empty,
                        PoweredOnState = response?.State?.ReportedState?.Command?.PowerOnUnit ?? false,
                        DisplayBrightness = response?.State?.ReportedState?.Command?.Display?.DisplayMode ?? string.Empty
                    },
                    IsSubscribedToMqtt = response?.State?.ReportedState?.State?.WifiState?.IsMobileDeviceConnected ?? false,
                    ErrorCode = response?.State?.ReportedState?.State?.Error?.FirstOrDefault()?.ErrorCode ?? string.Empty,
                    ErrorCodeList = response?.State?.ReportedState?.State?.Error?.Select(x=>x.ErrorCode).ToList() ?? new System.Collections.Generic.List<string>(),
                    FirmwareWifiVersion = response?.State?.ReportedState?.FirmwareVersionInfo?.FindFirmwareInfoByType(FirmwareType.Wifi)?.FirmwareVersion,
                    FirmwareMainVersion = response?.State?.ReportedState?.FirmwareVersionInfo?.FindFirmwareInfoByType(FirmwareType.Main)?.FirmwareVersion,
                    OperationMode = OperationStatusType.ConnectedToMqtt
                };


                return new UpdateDeviceMessage
                {
                    ThingId = device.ThingName,
                    Payload = device,
                    Topic = message.Topic
                };
            }
            catch (Exception ex)
            {
                StructuredLogging.StructuredLogger.Error($"Error decoding shadow: {ex}");
                _analyticsService.TrackEvent(AnalyticsConstants.Mqtt.Shadow, AnalyticsConstants.Mqtt.AirCareFullShadowTranslatorFail, $"E: {ex}");
                _analyticsService.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>{{AnalyticsConstants.Mqtt.Shadow, AnalyticsConstants.Mqtt.AirCareFullShadowTranslatorFail}});
                // Callers tell failure apart by the missing payload and the PayloadParsingError
                // field.
                return new UpdateDeviceMessage
                {
                    ThingId = thingName,
                    Payload = Option<ConnectedDevice>.None,
                    Topic = message.Topic,
                    PayloadParsingError = ex
                };
            }
        }
    }
}
