/*
 * Turns an accepted-shadow MQTT message for an air care device into a device delta message. The
 * JSON payload is deserialized into an AirCareShadow, and its reported section is mapped into a
 * ConnectedDeviceDelta holding cloud connectivity, current device state, the last command,
 * firmware versions by type and error codes. The thing name comes from the message topic. When the
 * reported state is absent, or when parsing or mapping throws, the method logs the case and
 * returns None.
 */
using System;
using System.Linq;
using Obroria.Redux;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Models;
using Newtonsoft.Json;
using StructuredLogging;
using static StructuredLogging.StructuredLog;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Things;

namespace Obroria.RobotCore.Mqtt.Translators.AirCareTranslators
{
    public class AirCareAcceptedShadowTranslator : ITranslator
    {
        public Option<IMessage> Translate(IncomingMessage message)
        {
            try
            {
                // A payload of JSON null deserializes to null, which the null-conditional chains
                // below turn into a null reported state.
                var jsonConvertedShadow = JsonConvert.DeserializeObject<AirCareShadow>(message.Payload);

                StructuredLogging.StructuredLogger.Trace(
                    $"Aircare shadow/update/accepted received: {message.Payload}",
                    SLogProductFamily.Unknown, 
                    SLogSubComponent.Unknown,
                    SLogCode.Unknown);
                
                // Only a missing reported section rejects the message; any other missing
                // sub-object just leaves its delta field null.
                var reportedState = jsonConvertedShadow?.State?.ReportedState;
                if (reportedState == null)
                {
                    StructuredLogging.StructuredLogger.Debug(
                        "Disregarding \"Aircareshadow/update/accepted\" message as reported state is null",
                        SLogProductFamily.Unknown, 
                        SLogSubComponent.Unknown,
                        SLogCode.Unknown);
                    return Option<IMessage>.None;
                }

                // State and Command map to parallel fields: State gives what the device currently
                // reports and Command gives what was last requested, so the same field name can
                // differ between DeviceState and DeviceCommand.
                var delta = new ConnectedDeviceDelta
                {
                    IsConnected = jsonConvertedShadow?.State?.ReportedState?.State?.WifiState?.ConnectedToCloud,
                    DeviceState = new ConnectedDeviceState
                    {
                        PoweredOnState = jsonConvertedShadow?.State?.ReportedState?.State?.UnitState,
                        FanPowerLevel = jsonConvertedShadow?.State?.ReportedState?.State?.Mode?.FanSetting,
                        DisplayBrightness = jsonConvertedShadow?.State?.ReportedState?.State?.Display?.DisplayMode,
                    },
                    DeviceCommand = new ConnectedDeviceCommand
                    {
                        FanPowerLevel = jsonConvertedShadow?.State?.ReportedState?.Command?.Mode?.FanSpeedSetting,
                        PoweredOnState = jsonConvertedShadow?.State?.ReportedState?.Command?.PowerOnUnit,
                        DisplayBrightness = jsonConvertedShadow?.State?.ReportedState?.Command?.Display?.DisplayMode
                    },
                    FirmwareWifiVersion = jsonConvertedShadow?.State?.ReportedState?.FirmwareVersionInfo?.FindFirmwareInfoByType(FirmwareType.Wifi)?.FirmwareVersion,
                    FirmwareMainVersion = jsonConvertedShadow?.State?.ReportedState?.FirmwareVersionInfo?.FindFirmwareInfoByType(FirmwareType.Main)?.FirmwareVersion
                };

                // Error fields are set only when an error list is present. For errors [E1, E2],
                // ErrorCode becomes "E1" and ErrorCodeList becomes [E1, E2]; an empty list gives
                // an empty ErrorCode and an empty ErrorCodeList.
                if ((jsonConvertedShadow?.State?.ReportedState?.State?.Error) != null)
                {
                    delta.ErrorCode = jsonConvertedShadow?.State?.ReportedState?.State?.Error?.FirstOrDefault()?.ErrorCode ?? String.Empty;
                    delta.ErrorCodeList = jsonConvertedShadow?.State?.ReportedState?.State?.Error?.Select(x => x.ErrorCode)?.ToList() ?? new System.Collections.Generic.List<string>();
                }
                
                // The topic serves twice: once to derive the thing, and once passed through
                // unchanged.
                return new DeviceDeltaMessage(MqttHelpers.GetThingFromTopic(message.Topic), 
                                              message.Topic, 
                                              delta);
            }
            catch (Exception ex)
            {
                // Any exception in deserialization or mapping is logged and turned into None, so
                // the caller never sees it thrown.
                StructuredLogger.Error($"Error decoding shadow: {ex}",
                    SLogProductFamily.Unknown, 
                    SLogSubComponent.Unknown,
                    SLogCode.Unknown);
                return Option<IMessage>.None;
            }
        }
    }
}
