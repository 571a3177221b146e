/*
 * Merges a partial device update into the last known device and returns a new ConnectedDevice.
 * Fields present in the delta override the previous values, and absent ones keep them. Fields the
 * delta does not carry are copied from the previous device unchanged. Device state and command are
 * merged field by field. After that, an optional multisurface or robot sub-delta parses raw
 * strings into enums for battery status, fan speed, fluid rate, clean area and mode.
 */
using System;
using AutoMapper;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    public class ConnectedDeviceDeltaToConnectedDeviceConverter : ITypeConverter<ConnectedDeviceDelta, ConnectedDevice>
    {
        public ConnectedDevice Convert(ConnectedDeviceDelta source, ConnectedDevice destination, ResolutionContext context)
        {
            // A null delta is replaced by an empty one, so every merge below falls back to the
            // previous device.
            if (source == null)
            {
                source = new ConnectedDeviceDelta();
            }
            // Without a previous device, every fallback reads defaults from a fresh instance.
            if (destination == null)
            {
                destination = new ConnectedDevice();
            }
            // Delta fields use source ?? destination, so only a non-null reported value replaces
            // the old one. DurableUILanguage also treats an empty string as not reported.
            // BatteryStatus and CleanArea start from the previous device and may be overwritten by
            // the sub-delta below.
            var cd = new ConnectedDevice
            {
                // Delta
                IsConnected = source.IsConnected ?? destination.IsConnected,
                MessageNumber = source.MessageNumber ?? destination.MessageNumber,
                ErrorCode = source.ErrorCode ?? destination.ErrorCode,
                ErrorCodeList = source.ErrorCodeList ?? destination.ErrorCodeList,
                DirtBinFull = source.DirtBinFull ?? destination.DirtBinFull,
                DirtBinPresent = source.DirtBinPresent ?? destination.DirtBinPresent,
                CleanTankFull = source.CleanTankFull ?? destination.CleanTankFull,
                CleanTankPresent = source.CleanTankPresent ?? destination.CleanTankPresent,
                IsCharging = source.IsCharging ?? destination.IsCharging,
                BatteryLevel = source.BatteryLevel ?? destination.BatteryLevel,
                CleanDuration = source.CleanDuration ?? destination.CleanDuration,
                FirmwareWifiVersion = source.FirmwareWifiVersion ?? destination.FirmwareWifiVersion,
                FirmwareMainVersion = source.FirmwareMainVersion ?? destination.FirmwareMainVersion,
                LanguageVersion = source.LanguageVersion ?? destination.LanguageVersion,
                DurableUILanguage = string.IsNullOrEmpty(source.DurableUILanguage) ? destination.DurableUILanguage : source.DurableUILanguage,
                VoiceVolumeLevel = source.VoiceVolumeLevel ?? destination.VoiceVolumeLevel,

                // Duplicated
                AutoUpdateEnabled = destination.AutoUpdateEnabled,
                Cleanings = destination.Cleanings,
                CleanPattern = destination.CleanPattern,
                CleanTime = destination.CleanTime,
                FanSpeed = destination.FanSpeed,
                FirmwareUpdates = destination.FirmwareUpdates,
                FluidDispenseRate = destination.FluidDispenseRate,
                IsRegistered = destination.IsRegistered,
                IsSubscribedToMqtt = destination.IsSubscribedToMqtt,
                Jobs = destination.Jobs,
                LatestFirmwareVersion = destination.LatestFirmwareVersion,
                LatestFirmwareMainVersion = destination.LatestFirmwareMainVersion,
                LatestFirmwareMainUIVersion = destination.LatestFirmwareMainUIVersion,
                ModelNumber = destination.ModelNumber,
                Name = destination.Name,
                NextScheduledClean = destination.NextScheduledClean,
                OperationMode = destination.OperationMode,
                ReturnToDock = destination.ReturnToDock,
                ServiceRequired = destination.ServiceRequired,
                SerialNumber = destination.SerialNumber,
                ThingName = destination.ThingName,
                TimezoneName = destination.TimezoneName,

                // Mixed
                BatteryStatus = destination.BatteryStatus,
                CleanArea = destination.CleanArea
            };

            // Each state field is taken from the delta when non-null, otherwise from the previous
            // device's state.
            var api = new ConnectedDeviceState
            {
                    FanPowerLevel = source?.DeviceState?.FanPowerLevel ?? destination?.DeviceState?.FanPowerLevel,
                    PoweredOnState = source?.DeviceState?.PoweredOnState ?? destination?.DeviceState?.PoweredOnState,
                    DisplayBrightness = source?.DeviceState?.DisplayBrightness ?? destination?.DeviceState?.DisplayBrightness,
            };
            cd.DeviceState = api;

            var command = new ConnectedDeviceCommand
            {
                    FanPowerLevel = source?.DeviceCommand?.FanPowerLevel ?? destination?.DeviceCommand?.FanPowerLevel,
                    PoweredOnState = source?.DeviceCommand?.PoweredOnState ?? destination?.DeviceCommand?.PoweredOnState == true,
                    DisplayBrightness = source?.DeviceCommand?.DisplayBrightness ?? destination?.DeviceCommand?.DisplayBrightness,
            };
            cd.DeviceCommand = command;

            // A multisurface sub-delta takes precedence. When it is present, any robot sub-delta
            // is ignored.
            if (source?.MultisurfaceDelta != null)
            {
                MultisurfaceDeviceDelta mDelta = source?.MultisurfaceDelta;
                // A null or empty raw battery status keeps the previous value. Otherwise the
                // string is parsed with Full passed as the default.
                cd.BatteryStatus = string.IsNullOrEmpty(mDelta.RawBatteryStatus) ? destination.BatteryStatus : EnumUtils<BatteryState>.ConvertToEnum(mDelta.RawBatteryStatus, BatteryState.Full);
            }
            else if (source?.RobotDelta != null)
            {
                RobotDeviceDelta rDelta = source?.RobotDelta;
                // Only null keeps the previous battery status here. An empty string is still
                // passed to the parser, with Warning as the default.
                cd.BatteryStatus = rDelta.RawBatteryStatus == null ? destination.BatteryStatus : EnumUtils<BatteryState>.ConvertToEnum(rDelta.RawBatteryStatus, BatteryState.Warning);
                // Each of these fields follows the same pattern. An empty or null raw string keeps
                // the previous value. Otherwise the string is parsed with its own default: Mid,
                // Mid, Large or Standby.
                cd.FanSpeed = string.IsNullOrEmpty(rDelta.RawFanSpeed) ? destination.FanSpeed : EnumUtils<FanSpeedType>.ConvertToEnum(rDelta.RawFanSpeed, FanSpeedType.Mid);
                cd.FluidDispenseRate = string.IsNullOrEmpty(rDelta.RawFluidDispenseRate) ? destination.FluidDispenseRate : EnumUtils<FluidDispenseRateType>.ConvertToEnum(rDelta.RawFluidDispenseRate, FluidDispenseRateType.Mid);
                cd.CleanArea = string.IsNullOrEmpty(rDelta.RawCleanArea) ? destination.CleanArea : EnumUtils<CleanArea>.ConvertToEnum(rDelta.RawCleanArea, CleanArea.Large);
                cd.OperationMode = string.IsNullOrEmpty(rDelta.RawOperationMode) ? destination.OperationMode : EnumUtils<OperationStatusType>.ConvertToEnum(rDelta.RawOperationMode, OperationStatusType.Standby);

                // Only a reported ServiceRequired replaces the value copied from the previous
                // device.
                if (rDelta.ServiceRequired != null)
                {
                    cd.ServiceRequired = rDelta.ServiceRequired ?? destination.ServiceRequired;
                }
            }

            return cd;
        }
    }
}
