/*
 * Turns an accepted robot shadow update into a DeviceDeltaMessage whose ConnectedDeviceDelta has
 * nullable fields, so only values present in the reported state are filled. Firmware versions come
 * from the state's version block first, then from the config's firmware list. The UI language
 * comes from settings first, then from the installed language pack's descriptor. Unlike the
 * multisurface translator, a decode failure is only logged and yields None.
 */
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Things;
using Obroria.Utils;
using Newtonsoft.Json;
using StructuredLogging;
using System;
using MQTTnet;
using System.Linq;

namespace Obroria.RobotCore.Mqtt.Translators.RobotTranslators
{
    public class RobotAcceptedShadowTranslator : ITranslator
    {
        /// <summary>
        /// Returns the settings language if it is non-empty, otherwise the Language firmware
        /// entry's descriptor, otherwise an empty string, so the result is never null.
        /// </summary>
        private string ParseDurableUiLanguage(RobotReportedV3State reported)
        {
            string langString = reported?.Settings?.Ui?.Language ?? string.Empty;
            if (string.IsNullOrEmpty(langString))
            {
                langString = reported?.Config?.FindFirmwareInfoByType(FirmwareType.Language)?.Descriptor ?? string.Empty;
            }

            return langString;
        }

        public Redux.Option<IMessage> Translate(IncomingMessage message)
        {
            try
            {
                var shadow = JsonConvert.DeserializeObject<RobotShadowV3>(message.Payload);

                var reported = shadow?.State?.ReportedState;
                StructuredLogger.Trace($"Robot shadow/update/accepted received: {message.Payload}");
                // The update is dropped only when both State and Settings are missing. With just
                // one present, a delta is still built and the other side's fields stay null.
                if (reported?.State == null && reported?.Settings == null)
                {
                    return Redux.Option<IMessage>.None;
                }

                // Robot values are passed through raw for later interpretation. The filter status
                // is passed to ConvertToEnum with Ok as its fallback. The language version is read
                // only from the config list.
                var delta = new ConnectedDeviceDelta
                {
                    IsConnected = reported.State?.Connected,
                    DirtBinFull = reported.State?.DirtBin?.IsFull,
                    DirtBinPresent = reported.State?.DirtBin?.IsPresent,
                    CleanTankFull = reported.State?.CleanTank?.IsFull,
                    CleanTankPresent = reported.State?.CleanTank?.IsPresent,
                    IsCharging = reported.State?.Battery?.IsCharging,
                    BatteryLevel = reported.State?.Battery?.Level,
                    CleanDuration = reported.Settings?.CleanDuration,
                    RobotDelta = new RobotDeviceDelta
                    {
                        RawFluidDispenseRate = reported.State?.PumpMode,
                        RawCleanArea = reported.State?.CleanArea,
                        RawOperationMode = reported.State?.State,
                        RawBatteryStatus = reported.State?.Battery?.State,
                        RawFanSpeed = reported.State?.FanSpeed,
                        ServiceRequired = new DeviceServiceRecord
                        {
                            FilterStatus = EnumUtils<ServiceStatusType>.ConvertToEnum(reported.State?.ServiceRequired?.FilterStatus, ServiceStatusType.Ok)
                        }
                    },
                    VoiceVolumeLevel = reported.Settings?.Ui?.Volume,
                    FirmwareWifiVersion = reported.State?.Version?.WifiFirmwareVersion?.AppVersion ?? reported.Config?.FindFirmwareInfoByType(FirmwareType.Wifi)?.FirmwareVersion ?? null,
                    FirmwareMainVersion = reported.State?.Version?.MainFirmwareVersion?.AppVersion ?? reported.Config?.FindFirmwareInfoByType(FirmwareType.Main)?.FirmwareVersion ?? null,
                    LanguageVersion = reported.Config?.FindFirmwareInfoByType(FirmwareType.Language)?.FirmwareVersion ?? null,
                    DurableUILanguage = ParseDurableUiLanguage(reported)
                };
                var softwareConfig = reported.Config?.FindFirmwareInfoByType(FirmwareType.Language);

                // This only logs a warning. When the settings language was empty, the UI language
                // was taken from this same descriptor, so the two differ only if settings name
                // another language or no language entry exists (null against an empty string).
                if (softwareConfig?.Descriptor != delta.DurableUILanguage)
                    StructuredLogger.Warn($"Accepted: Language does not match installed pack. Descriptor:{softwareConfig?.Descriptor} UiLang:{delta.DurableUILanguage}");

                // ErrorCode is the first error's code and ErrorCodeList holds all codes in order.
                // An empty list gives a null ErrorCode and an empty list, and null Errors leave
                // both unset.
                if (reported?.State?.Errors != null)
                {
                    delta.ErrorCode = shadow?.State?.ReportedState?.State?.Errors?.FirstOrDefault()?.ErrorCode;
                    delta.ErrorCodeList = shadow?.State?.ReportedState?.State?.Errors?.Select(x => x.ErrorCode).ToList();
                }

                return new DeviceDeltaMessage(MqttHelpers.GetThingFromTopic(message.Topic), message.Topic, delta);
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, and control falls through to the None below.
                StructuredLogger.Error($"Error decoding shadow for robot delta: {ex}");
            }

            return Redux.Option<IMessage>.None;
        }
    }
}
