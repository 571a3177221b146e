/*
 * Turns a robot's MQTT shadow document into an UpdateDeviceMessage that carries a ConnectedDevice
 * snapshot. Translate first reads state.reported.sv as a number to pick a layout: above 2 is
 * parsed as RobotShadowV3, and anything else is parsed as RobotShadow, including a missing or
 * unparseable sv, which leaves 0. Each branch maps reported fields onto ConnectedDevice, with a
 * fixed default for each missing value, and the v3 branch gets its UI language from
 * ParseDurableUiLanguage. A shadow with no reported state yields None, while any exception inside
 * the try yields a message with no device and the exception attached.
 */
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Shadows.Common;
using Obroria.RobotCore.Models.Things;
using Obroria.States;
using Obroria.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StructuredLogging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Obroria.RobotCore.Mqtt.Translators
{
    /// <summary>
    /// Full shadow translator
    /// </summary>
    public class RobotFullShadowTranslator : TranslatorBase
    {
        /// <summary>
        /// Kept for the analytics calls in Translate's catch block; the same instance is also
        /// handed to the base class.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;

        public RobotFullShadowTranslator(IAnalyticsService analyticsService) : base(analyticsService)
        {
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Parses the UI language preference from a 3.x reported shadow state.
        /// Durable setting is state.reported.settings.ui.language; firmware-loaded language is config.firmwareInfo[Language].
        /// </summary>
        private string ParseDurableUiLanguage(RobotReportedV3State reported)
        {
            // The null-conditional chain turns a missing reported, settings, ui or language into
            // an empty string, so the fallback below also covers every absent level.
            var durable = reported?.Settings?.Ui?.Language ?? string.Empty;
            if (string.IsNullOrEmpty(durable))
            {
                // Fall back to the descriptor of the installed language firmware.
                durable = reported?.Config?.FindFirmwareInfoByType(FirmwareType.Language)?.Descriptor ?? string.Empty;
            }

            // Never null: when neither the setting nor the language firmware descriptor is
            // present, the result is an empty string.
            return durable;
        }

        public override Option<IMessage> Translate(IncomingMessage message)
        {
                // Computed outside the try, so an exception here reaches the caller instead of
                // becoming a parsing-error message.
                var thingId = MqttHelpers.GetThingFromTopic(message.Topic);

                try
                {
                    ConnectedDevice device = null;
                    // The payload is parsed once untyped, only to read the version, and again
                    // later into the typed model. A root that is not a JSON object fails the cast
                    // and lands in the catch block.
                    var rawJson = JsonConvert.DeserializeObject(message.Payload);
                    var jsonObject = (JObject)rawJson;
                    // Stays 0 when state, reported or sv is absent, when sv is empty, or when
                    // parsing fails, which selects the legacy branch.
                    double version = 0;

                    if (jsonObject.ContainsKey("state"))
                    {
                        var state = (JObject)jsonObject["state"];
                        if (state.ContainsKey("reported"))
                        {
                            var reported = (JObject)state["reported"];
                            if (reported.ContainsKey("sv"))
                            {
                                var sv = (string)reported["sv"];
                                if (!string.IsNullOrEmpty(sv))
                                {
                                    // Only the text before the first '-' is parsed, with invariant
                                    // culture, so "3.1-beta" gives 3.1. AllowThousands accepts
                                    // commas as group separators, so "3,1" would parse as 31.
                                    double.TryParse(sv.Split('-').First(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out version);
                                }
                            }
                        }
                    }

                    // Strictly greater than 2, so "2.5" takes the v3 layout while "2" or "2.0-rc"
                    // takes the legacy one.
                    if (version > 2)
                    {
                        var shadow = JsonConvert.DeserializeObject<RobotShadowV3>(message.Payload);
                        var reported = shadow?.State?.ReportedState;

                        StructuredLogger.Trace($"Translating message for topic: {message.Topic}");

                        // Only State is required here; missing Settings or Config just produce the
                        // defaults in the mapping below.
                        if (reported?.State == null)
                        {
                            StructuredLogger.Debug("Disregarding message as reported shadow state is null");
                            return Option<IMessage>.None;
                        }

                        // Each ConvertToEnum call is given a fallback (Mid, Large, Warning,
                        // Standby, Ok). CleanPattern is always Auto in this layout. ErrorCode
                        // takes the first entry's code. Firmware versions prefer State.Version and
                        // fall back to the matching Config firmware entry, then to an empty
                        // string.
                        device = new ConnectedDevice
                        {
                            ThingName = MqttHelpers.GetThingFromTopic(message.Topic),
                            IsConnected = reported.State?.Connected ?? false,
                            FanSpeed = EnumUtils<FanSpeedType>.ConvertToEnum(reported.State?.FanSpeed, FanSpeedType.Mid),
                            FluidDispenseRate = EnumUtils<FluidDispenseRateType>.ConvertToEnum(reported.State?.PumpMode, FluidDispenseRateType.Mid),
                            CleanDuration = reported.Settings?.CleanDuration ?? 0,
                            VoiceVolumeLevel = reported.Settings?.Ui?.Volume,
                            IsCharging = reported.State?.Battery?.IsCharging ?? false,
                            BatteryLevel = reported.State?.Battery?.Level ?? 0,
                            DirtBinFull = reported.State?.DirtBin?.IsFull ?? false,
                            DirtBinPresent = reported.State?.DirtBin?.IsPresent ?? false,
                            CleanTankPresent = reported.State?.CleanTank?.IsPresent ?? false,
                            CleanTankFull = reported.State?.CleanTank?.IsFull ?? false,
                            CleanArea = EnumUtils<CleanArea>.ConvertToEnum(reported.State?.CleanArea, CleanArea.Large),
                            CleanPattern = CleanPatternType.Auto,
                            BatteryStatus = EnumUtils<BatteryState>.ConvertToEnum(reported.State?.Battery?.State, BatteryState.Warning),
                            OperationMode = EnumUtils<OperationStatusType>.ConvertToEnum(reported.State?.State, OperationStatusType.Standby),
                            ErrorCode = reported.State?.Errors?.FirstOrDefault()?.ErrorCode ?? string.Empty,
                            ErrorCodeList = reported.State?.Errors?.Select(x => x.ErrorCode).ToList() ?? new List<string>(),
                            FirmwareWifiVersion = reported.State?.Version?.WifiFirmwareVersion?.AppVersion
                                                  ?? reported.Config?.FindFirmwareInfoByType(FirmwareType.Wifi)?.FirmwareVersion
                                                  ?? string.Empty,
                            FirmwareMainVersion = reported.State?.Version?.MainFirmwareVersion?.AppVersion
                                                  ?? reported.Config?.FindFirmwareInfoByType(FirmwareType.Main)?.FirmwareVersion
                                                  ?? string.Empty,
                            // LanguageVersion = the language-pack version cached on the device (inventory, not a setting).
                            LanguageVersion = reported.Config?.FindFirmwareInfoByType(FirmwareType.Language)?.FirmwareVersion ?? string.Empty,
                            // DurableUILanguage = persisted UI language preference.
                            DurableUILanguage  = ParseDurableUiLanguage(reported),
                            ServiceRequired = new DeviceServiceRecord
                            {
                                FilterStatus = EnumUtils<ServiceStatusType>.ConvertToEnum(reported.State?.ServiceRequired?.FilterStatus, ServiceStatusType.Ok)
                            }
                        };

                        // Log any mismatch between the UI language setting and the installed language pack.
                        var languageConfig = reported.Config?.FindFirmwareInfoByType(FirmwareType.Language);
                        // A mismatch only triggers a warning; the device is still returned
                        // unchanged. Since DurableUILanguage already falls back to this same
                        // descriptor, a mismatch appears when the setting holds a different value.
                        // It also appears when the pack has no descriptor, because a null
                        // descriptor differs from the empty string.
                        if (languageConfig?.Descriptor != device.DurableUILanguage)
                        {
                            StructuredLogger.Warn($"Shadow: Language does not match installed pack. Descriptor:{languageConfig?.Descriptor} UiLang:{device.DurableUILanguage}");
                        }
                    }
                    else
                    {
                        // Legacy layout, used for every version of 2 or below.
                        var shadow = JsonConvert.DeserializeObject<RobotShadow>(message.Payload);
                        var reported = shadow?.State?.ReportedState;

                        StructuredLogger.Trace($"Translating message for topic: {message.Topic}");

                        // This layout reads from Status rather than State, so Status is the
                        // required part.
                        if (reported?.Status == null)
                        {
                            StructuredLogger.Debug("Disregarding message as reported shadow state is null");
                            return Option<IMessage>.None;
                        }
                        
                        // The user-configured clean pattern takes precedence over the mode
                        // reported in Status.
                        var cleanPattern = reported.UserConfig?.CleanPattern ?? reported.Status?.CleanMode;

                        // Status is known non-null here, so it is read without '?'. This layout
                        // never sets ErrorCode, FirmwareMainVersion, LanguageVersion,
                        // VoiceVolumeLevel or ServiceRequired, which keep whatever ConnectedDevice
                        // starts with. ReturnToDock is only mapped in this layout, and Errors is
                        // already a list of code strings.
                        device = new ConnectedDevice
                        {
                            ThingName = MqttHelpers.GetThingFromTopic(message.Topic),
                            IsConnected = reported.Status.Connected,
                            FanSpeed = EnumUtils<FanSpeedType>.ConvertToEnum(reported.Status.FanSpeed, FanSpeedType.Mid),
                            FluidDispenseRate = EnumUtils<FluidDispenseRateType>.ConvertToEnum(reported.Status.PumpMode, FluidDispenseRateType.Mid),
                            CleanDuration = reported.UserConfig?.CleanDuration ?? 0,
                            ReturnToDock = reported.UserConfig?.ReturnToDock ?? false,
                            CleanPattern = EnumUtils<CleanPatternType>.ConvertToEnum(cleanPattern, CleanPatternType.Auto),
                            DurableUILanguage = reported.UserConfig?.Ui?.Language ?? string.Empty,
                            IsCharging = reported.Status.Battery?.IsCharging ?? false,
                            BatteryLevel = reported.Status.Battery?.Level ?? 0,
                            DirtBinFull = reported.Status.DirtBin?.IsFull ?? false,
                            DirtBinPresent = reported.Status.DirtBin?.IsPresent ?? false,
                            CleanTankPresent = reported.Status.CleanTank?.IsPresent ?? false,
                            CleanTankFull = reported.Status.CleanTank?.IsFull ?? false,
                            CleanArea = EnumUtils<CleanArea>.ConvertToEnum(reported.Status.CleanArea, CleanArea.Large),
                            BatteryStatus = EnumUtils<BatteryState>.ConvertToEnum(reported.Status.Battery?.State, BatteryState.Warning),
                            OperationMode = EnumUtils<OperationStatusType>.ConvertToEnum(reported.Status.State, OperationStatusType.Standby),
                            FirmwareWifiVersion = reported.Status.Version?.WifiFirmwareVersion?.AppVersion ?? string.Empty,
                            ErrorCodeList = reported.Status.Errors ?? new List<string>()
                        };
                    }

                    if (device == null)
                    {
                        StructuredLogger.Debug("Disregarding message as shadow version is not supported");
                        return Option<IMessage>.None;
                    }
                    
                    // ThingId comes from the topic, read before the try. The message is returned
                    // as Option<IMessage> through a conversion from UpdateDeviceMessage.
                    var updateDeviceMessage = new UpdateDeviceMessage
                    {
                        ThingId = thingId,
                        Payload = device,
                        Topic = message.Topic
                    };
                    
                    return updateDeviceMessage;
                }
                catch (Exception ex)
                {
                    // The full exception text goes to the log, to a tracked analytics event and to
                    // a tracked error.
                    StructuredLogger.Error($"Error decoding shadow: {ex}");
                    _analyticsService.TrackEvent(AnalyticsConstants.Mqtt.Shadow, AnalyticsConstants.Mqtt.RobotFullShadowTranslatorFail, $"E: {ex}");
                    _analyticsService.TrackError(ex, new Dictionary<string, string>() { { AnalyticsConstants.Mqtt.Shadow, AnalyticsConstants.Mqtt.RobotFullShadowTranslatorFail } });
                    // Unlike the None returns above, a failed parse still produces a message for
                    // the thing. It carries an empty payload and the exception, so consumers can
                    // tell a decoding failure apart from a shadow that was skipped.
                    var updateDeviceMessage = new UpdateDeviceMessage
                    {
                        ThingId = thingId,
                        Payload = Option<ConnectedDevice>.None,
                        Topic = message.Topic,
                        PayloadParsingError = ex
                    };

                    return updateDeviceMessage;
                }
        }
    }
}
