/*
 * Turns a JSON shadow-update payload into a DeviceDeltaMessage for the thing named in the message
 * topic. The payload is deserialized, and a message with no reported inner state is dropped.
 * Otherwise a ConnectedDeviceDelta is built from connection, firmware, dirt bin, clean tank,
 * charging, battery and error data. Any exception inside the try block is logged and yields None.
 */
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Things;
using Newtonsoft.Json;
using StructuredLogging;
using System;
using System.Linq;

namespace Obroria.RobotCore.Mqtt.Translators.MultisurfaceTranslators
{
    public class X7MultisurfaceAcceptedShadowTranslator : ITranslator
    {
        public Option<IMessage> Translate(IncomingMessage message)
        {
            try
            {
                var accepted = JsonConvert.DeserializeObject<X7MultisurfaceShadow>(message.Payload);

                StructuredLogger.Trace("Multisurface shadow/update/accepted : " + message.Payload);
                // A null deserialized object, or a null anywhere on the path to the inner State,
                // returns None here, so a delta with nothing set is never sent.
                if (accepted?.State?.ReportedState?.State == null)
                {
                    StructuredLogger.Debug("Disregarding Multisurface shadow update message as reported state is null");
                    return Option<IMessage>.None;
                }

                // The null-conditional chains leave a field null when its sub-object is missing
                // instead of throwing; firmware versions are found by type in the reported
                // firmware list.
                var delta = new ConnectedDeviceDelta()
                {
                    IsConnected = accepted?.State?.ReportedState?.State?.WifiState?.ConnectedToCloud,
                    FirmwareWifiVersion = accepted?.State?.ReportedState?.FirmwareVersionInfo?.FindFirmwareInfoByType(FirmwareType.Wifi)?.FirmwareVersion,
                    FirmwareMainVersion = accepted?.State?.ReportedState?.FirmwareVersionInfo?.FindFirmwareInfoByType(FirmwareType.Main)?.FirmwareVersion,
                    DirtBinFull = accepted?.State?.ReportedState?.State?.DirtBin?.IsFull,
                    DirtBinPresent = accepted?.State?.ReportedState?.State?.DirtBin?.IsPresent,
                    CleanTankFull = accepted?.State?.ReportedState?.State?.CleanTankStatus?.IsFull,
                    CleanTankPresent = accepted?.State?.ReportedState?.State?.CleanTankStatus?.IsPresent,
                    IsCharging = accepted?.State?.ReportedState?.State?.Battery?.IsCharging,
                    MultisurfaceDelta = new MultisurfaceDeviceDelta()
                    {
                        RawBatteryStatus = accepted?.State?.ReportedState?.State?.Battery?.BatteryState,
                    },
                };

                // Error fields are set only when an error list is reported; otherwise they keep
                // the delta's defaults.
                if (accepted?.State?.ReportedState?.State?.ErrorDetails != null)
                {
                    // For codes [A, B], ErrorCode is A and ErrorCodeList is [A, B]; an empty list
                    // gives an empty string and an empty list.
                    delta.ErrorCode = accepted?.State?.ReportedState?.State?.ErrorDetails?.FirstOrDefault()?.ErrorCode ?? string.Empty;
                    delta.ErrorCodeList = accepted?.State?.ReportedState?.State?.ErrorDetails?.Select(x => x.ErrorCode).ToList() ?? new System.Collections.Generic.List<string>();
                }

                // The thing is taken from the topic, and the topic is also passed on unchanged.
                return Option<IMessage>.Some(
                    new DeviceDeltaMessage(
                        MqttHelpers.GetThingFromTopic(message.Topic),
                        message.Topic,
                        delta));
            }
            catch (Exception e)
            {
                // The interpolated exception includes its message and stack trace.
                StructuredLogger.Error($"Error decoding shadow: {e}");
                return Option<IMessage>.None;
            }
        }
    }
}
