/*
 * AutoMapper converters that move a product's data between the cloud shapes (ThingRaw,
 * ThingFirmware, ThingFirmwareUpdates), the app's ThingDetails, the Realm storage models and
 * ConnectedDevice, plus the settings commands sent to the robot. Most type converters fill the
 * destination AutoMapper passes in, or create one when it is null, and they dereference the
 * source, which must not be null. Several converters into ConnectedDevice keep the device's
 * current value where the source value is null, while the converters out of ConnectedDevice copy
 * fields as they are, nulls included. The settings converters call context.Mapper to turn a fan
 * speed into a fluid rate, the same pair of types that SpinWaveFanSpeedToFluidRateConverter
 * converts.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Newtonsoft.Json;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.Ui.Models;
using Obroria.Ui.ProductControl.Robot;

namespace Obroria.Utils.ValueConverters
{
    #region Thing details

    /// <summary>
    /// The account's name for the product wins over the name the product itself reports.
    /// </summary>
    public class ThingRawToThingDetailsConverter : ITypeConverter<ThingRaw, ThingDetails>
    {
        /// <summary>
        /// Writes into the given destination when there is one, so a map onto an existing
        /// ThingDetails updates it in place.
        /// </summary>
        public ThingDetails Convert(ThingRaw source, ThingDetails destination, ResolutionContext context)
        {
            var details = destination ?? new ThingDetails();
            details.ThingName = source.ThingName;
            // An empty name counts as missing, just like a null one. For example,
            // UserConfig.FriendlyName "" falls back to FallbackFriendlyName, while "Kitchen" is
            // kept.
            details.FriendlyName = string.IsNullOrEmpty(source.UserConfig?.FriendlyName) ? source.FallbackFriendlyName : source.UserConfig.FriendlyName;
            // Null when the raw thing has no UserConfig.
            details.TimeZone = source.UserConfig?.TimeZone;
            details.Sku = source.Sku;
            details.BaseSku = source.BaseSku;
            details.SerialNumber = source.SerialNumber;
            details.Schedules = source.Schedules;
            return details;
        }
    }

    /// <summary>
    /// The schedules are stored as one JSON string.
    /// </summary>
    public class ThingDetailsToRealmThingDetailsConverter : ITypeConverter<ThingDetails, RealmThingDetails>
    {
        /// <summary>
        /// Fills the passed RealmThingDetails or a new one; every field is overwritten, nulls
        /// included.
        /// </summary>
        public RealmThingDetails Convert(ThingDetails source, RealmThingDetails destination, ResolutionContext context)
        {
            var realm = destination ?? new RealmThingDetails();
            realm.ThingName = source.ThingName;
            realm.FriendlyName = source.FriendlyName;
            realm.TimeZone = source.TimeZone;
            realm.Sku = source.Sku;
            realm.BaseSku = source.BaseSku;
            realm.SerialNumber = source.SerialNumber;
            // Null schedules stay null rather than becoming the JSON text "null". The text is read
            // back at RealmThingDetailsToThingDetailsConverter.
            realm.Schedules = source.Schedules == null ? null : JsonConvert.SerializeObject(source.Schedules);
            return realm;
        }
    }

    /// <summary>
    /// Reverse of ThingDetailsToRealmThingDetailsConverter: the plain fields are copied straight
    /// across, and the schedules are parsed back from JSON.
    /// </summary>
    public class RealmThingDetailsToThingDetailsConverter : ITypeConverter<RealmThingDetails, ThingDetails>
    {
        public ThingDetails Convert(RealmThingDetails source, ThingDetails destination, ResolutionContext context)
        {
            var details = destination ?? new ThingDetails();
            details.ThingName = source.ThingName;
            details.FriendlyName = source.FriendlyName;
            details.TimeZone = source.TimeZone;
            details.Sku = source.Sku;
            details.BaseSku = source.BaseSku;
            details.SerialNumber = source.SerialNumber;
            // Null or empty text gives null Schedules. Text that is not valid JSON makes
            // DeserializeObject throw, which ends the whole mapping.
            details.Schedules = string.IsNullOrEmpty(source.Schedules) ? null : JsonConvert.DeserializeObject<Dictionary<string, RecurringCleaning>>(source.Schedules);
            return details;
        }
    }

    /// <summary>
    /// Puts the account's details of the product on the device.
    /// </summary>
    public class ThingDetailsToConnectedDevice : ITypeConverter<ThingDetails, ConnectedDevice>
    {
        /// <summary>
        /// Each field keeps the device's current value when the details carry null, so partial
        /// details never blank the device. For example, FriendlyName null with Name "Robot" leaves
        /// "Robot".
        /// </summary>
        public ConnectedDevice Convert(ThingDetails source, ConnectedDevice destination, ResolutionContext context)
        {
            var device = destination ?? new ConnectedDevice();
            device.ThingName = source.ThingName ?? device.ThingName;
            // The friendly name becomes the device Name, and in the lines below Sku becomes
            // ModelNumber and Schedules become Cleanings.
            device.Name = source.FriendlyName ?? device.Name;
            device.ModelNumber = source.Sku ?? device.ModelNumber;
            device.BaseModelNumber = source.BaseSku ?? device.BaseModelNumber;
            device.SerialNumber = source.SerialNumber ?? device.SerialNumber;
            device.TimezoneName = source.TimeZone ?? device.TimezoneName;
            device.Cleanings = source.Schedules ?? device.Cleanings;
            return device;
        }
    }

    /// <summary>
    /// Reverse of ThingDetailsToConnectedDevice, but without null fallbacks: a null on the device
    /// overwrites the destination's value.
    /// </summary>
    public class ConnectedDeviceToThingDetails : ITypeConverter<ConnectedDevice, ThingDetails>
    {
        public ThingDetails Convert(ConnectedDevice source, ThingDetails destination, ResolutionContext context)
        {
            var details = destination ?? new ThingDetails();
            details.ThingName = source.ThingName;
            details.FriendlyName = source.Name;
            details.Sku = source.ModelNumber;
            details.BaseSku = source.BaseModelNumber;
            details.SerialNumber = source.SerialNumber;
            details.TimeZone = source.TimezoneName;
            details.Schedules = source.Cleanings;
            return details;
        }
    }

    #endregion Thing details

    #region Firmware

    public class ThingFirmwareToConnectedDevice : ITypeConverter<ThingFirmware, ConnectedDevice>
    {
        public ConnectedDevice Convert(ThingFirmware source, ConnectedDevice destination, ResolutionContext context)
        {
            // ThingName is set only on a newly created device; a passed destination keeps its own
            // ThingName.
            var device = destination ?? new ConnectedDevice { ThingName = source.ThingName };
            // These three versions are overwritten even when the source has null.
            device.LatestFirmwareVersion = source.LatestFirmwareVersion;
            device.LatestFirmwareMainVersion = source.LatestFirmwareMainVersion;
            device.LatestFirmwareMainUIVersion = source.LatestFirmwareMainUIVersion;
            return device;
        }
    }

    /// <summary>
    /// Copies the name and the three firmware versions off the device, nulls included.
    /// </summary>
    public class ConnectedDeviceToThingFirmware : ITypeConverter<ConnectedDevice, ThingFirmware>
    {
        public ThingFirmware Convert(ConnectedDevice source, ThingFirmware destination, ResolutionContext context)
        {
            var firmware = destination ?? new ThingFirmware();
            firmware.ThingName = source.ThingName;
            firmware.LatestFirmwareVersion = source.LatestFirmwareVersion;
            firmware.LatestFirmwareMainVersion = source.LatestFirmwareMainVersion;
            firmware.LatestFirmwareMainUIVersion = source.LatestFirmwareMainUIVersion;
            return firmware;
        }
    }

    public class ThingFirmwareUpdatesToConnectedDevice : ITypeConverter<ThingFirmwareUpdates, ConnectedDevice>
    {
        public ConnectedDevice Convert(ThingFirmwareUpdates source, ConnectedDevice destination, ResolutionContext context)
        {
            // As at 786, only a new device takes the source's ThingName.
            var device = destination ?? new ConnectedDevice { ThingName = source.ThingName };
            // ToList makes a new list, so the device never holds the source's collection. A null
            // list becomes an empty one, so FirmwareUpdates is never left null here.
            device.FirmwareUpdates = source.FirmwareUpdates?.ToList() ?? new List<ThingFirmwareUpdate>();
            return device;
        }
    }

    /// <summary>
    /// Reverse of ThingFirmwareUpdatesToConnectedDevice, with the same new-list and empty-for-null
    /// rule.
    /// </summary>
    public class ConnectedDeviceToThingFirmwareUpdates : ITypeConverter<ConnectedDevice, ThingFirmwareUpdates>
    {
        public ThingFirmwareUpdates Convert(ConnectedDevice source, ThingFirmwareUpdates destination, ResolutionContext context)
        {
            var updates = destination ?? new ThingFirmwareUpdates();
            updates.ThingName = source.ThingName;
            updates.FirmwareUpdates = source.FirmwareUpdates?.ToList() ?? new List<ThingFirmwareUpdate>();
            return updates;
        }
    }

    /// <summary>
    /// The firmware type is stored as its description text, which reading back accepts.
    /// </summary>
    public class ThingFirmwareUpdatesToRealmConverter : IValueConverter<List<ThingFirmwareUpdate>, IList<RealmThingFirmwareUpdate>>
    {
        /// <summary>
        /// A null list gives an empty list. Order is kept, and each update becomes a new Realm
        /// object.
        /// </summary>
        public IList<RealmThingFirmwareUpdate> Convert(List<ThingFirmwareUpdate> sourceMember, ResolutionContext context)
        {
            return (sourceMember ?? new List<ThingFirmwareUpdate>()).Select(update => new RealmThingFirmwareUpdate
            {
                Sequence = update.Sequence,
                FirmwareType = update.FirmwareType.GetDescription(),
                Language = update.Language,
                Version = update.Version,
                FromVersion = update.FromVersion
            }).ToList();
        }
    }

    /// <summary>
    /// Reverse of ThingFirmwareUpdatesToRealmConverter: each stored update becomes a new
    /// ThingFirmwareUpdate, in the same order.
    /// </summary>
    public class RealmToThingFirmwareUpdatesConverter : IValueConverter<IList<RealmThingFirmwareUpdate>, List<ThingFirmwareUpdate>>
    {
        public List<ThingFirmwareUpdate> Convert(IList<RealmThingFirmwareUpdate> sourceMember, ResolutionContext context)
        {
            // The stored type text is turned back into FirmwareType by
            // EnumUtils.ConvertToEnumViaDeserializing, with FirmwareType.Unknown passed as the
            // fallback.
            return (sourceMember ?? new List<RealmThingFirmwareUpdate>()).Select(update => new ThingFirmwareUpdate
            {
                Sequence = update.Sequence,
                FirmwareType = EnumUtils<FirmwareType>.ConvertToEnumViaDeserializing(update.FirmwareType, FirmwareType.Unknown),
                Language = update.Language,
                Version = update.Version,
                FromVersion = update.FromVersion
            }).ToList();
        }
    }

    #endregion Firmware

    #region Settings

    /// <summary>
    /// A spot or quadrant clean is a spot pattern, over a small or a large area.
    /// </summary>
    public class UserConfigDtoToUpdateUserConfig : ITypeConverter<UserConfigDto, UpdateUserConfig>
    {
        /// <summary>
        /// Ignores destination and always builds a new command. Auto gives an Auto pattern with no
        /// area; Quadrant gives Spot with a Large area; Spot gives Spot with a Small area; any
        /// other UiMode gives Spot with no area.
        /// </summary>
        public UpdateUserConfig Convert(UserConfigDto source, UpdateUserConfig destination, ResolutionContext context)
        {
            // The fluid rate is derived from the fan speed only for SpinWave and SpinWave2; other
            // models send null.
            return new UpdateUserConfig(new UserConfig
            {
                ReturnToDock = source.ReturnToDock,
                FanSpeed = source.FanSpeed,
                CleanDuration = source.CleanDuration,
                CleanPattern = source.UiMode == UIMode.Auto ? CleanPatternType.Auto : CleanPatternType.Spot,
                CleanArea = source.UiMode == UIMode.Quadrant ? CleanArea.Large : source.UiMode == UIMode.Spot ? CleanArea.Small : (CleanArea?)null,
                FluidDispenseRate = source.ModelType == ModelType.SpinWave || source.ModelType == ModelType.SpinWave2
                    ? context.Mapper.Map<FluidDispenseRateType>(source.FanSpeed)
                    : (FluidDispenseRateType?)null
            });
        }
    }

    /// <summary>
    /// Applies a user-config command's values onto the device.
    /// </summary>
    public class UpdateUserConfigToConnectedDevice : ITypeConverter<UpdateUserConfig, ConnectedDevice>
    {
        public ConnectedDevice Convert(UpdateUserConfig source, ConnectedDevice destination, ResolutionContext context)
        {
            var device = destination ?? new ConnectedDevice();
            var userConfig = source.UserConfig;
            // With no UserConfig the device comes back unchanged, or new and empty when no
            // destination was passed.
            if (userConfig == null)
                return device;
            // These four fields are overwritten as they are.
            device.ReturnToDock = userConfig.ReturnToDock;
            device.FanSpeed = userConfig.FanSpeed;
            device.CleanPattern = userConfig.CleanPattern;
            device.CleanDuration = userConfig.CleanDuration;
            // The rate and the area fall back to the device's values. For example, an Auto
            // command, whose area is null at 870, does not clear the stored CleanArea.
            device.FluidDispenseRate = userConfig.FluidDispenseRate ?? device.FluidDispenseRate;
            device.CleanArea = userConfig.CleanArea ?? device.CleanArea;
            return device;
        }
    }

    /// <summary>
    /// A SpinWave sets its fluid rate along with its fan speed.
    /// </summary>
    public class SettingsDtoToUpdateSettings : ITypeConverter<SettingsDto, UpdateSettings>
    {
        /// <summary>
        /// Ignores destination and always builds a new command.
        /// </summary>
        public UpdateSettings Convert(SettingsDto source, UpdateSettings destination, ResolutionContext context)
        {
            // SpinWave and SpinWave2 are the only models checked.
            var isSpinWave = source.ModelType == ModelType.SpinWave || source.ModelType == ModelType.SpinWave2;
            // The fluid rate is mapped from the fan speed only when the model is a SpinWave and a
            // fan speed is set; otherwise it is null.
            return new UpdateSettings(new RobotCore.Models.Settings
            {
                FanSpeed = source.FanSpeed,
                Volume = source.Volume,
                FluidDispenseRate = isSpinWave && source.FanSpeed.HasValue
                    ? context.Mapper.Map<FluidDispenseRateType>(source.FanSpeed.Value)
                    : (FluidDispenseRateType?)null
            });
        }
    }

    /// <summary>
    /// Applies a settings command onto the device, field by field.
    /// </summary>
    public class UpdateSettingsToConnectedDevice : ITypeConverter<UpdateSettings, ConnectedDevice>
    {
        public ConnectedDevice Convert(UpdateSettings source, ConnectedDevice destination, ResolutionContext context)
        {
            var device = destination ?? new ConnectedDevice();
            var settings = source.Settings;
            // With no Settings the device comes back unchanged.
            if (settings == null)
                return device;
            // Each field keeps the device's value when the command leaves it null, so only the
            // settings that were sent change. For example, FanSpeed High with a null Volume sets
            // the speed and keeps VoiceVolumeLevel.
            device.FanSpeed = settings.FanSpeed ?? device.FanSpeed;
            device.FluidDispenseRate = settings.FluidDispenseRate ?? device.FluidDispenseRate;
            // The command's Volume is stored as the device's VoiceVolumeLevel.
            device.VoiceVolumeLevel = settings.Volume ?? device.VoiceVolumeLevel;
            device.CleanArea = settings.CleanArea ?? device.CleanArea;
            return device;
        }
    }

    /// <summary>
    /// A SpinWave's fan speed and fluid rate go together, level for level.
    /// </summary>
    public class SpinWaveFanSpeedToFluidRateConverter : ITypeConverter<FanSpeedType, FluidDispenseRateType>
    {
        /// <summary>
        /// Low and High map to the matching level, and any other fan speed, Mid included, maps to
        /// Mid.
        /// </summary>
        public FluidDispenseRateType Convert(FanSpeedType source, FluidDispenseRateType destination, ResolutionContext context)
        {
            switch (source)
            {
                case FanSpeedType.Low: return FluidDispenseRateType.Low;
                case FanSpeedType.High: return FluidDispenseRateType.High;
                default: return FluidDispenseRateType.Mid;
            }
        }
    }

    /// <summary>
    /// Mirror of the fan-to-fluid mapping, so Low and High survive a round trip and everything else
    /// lands on Mid.
    /// </summary>
    public class SpinWaveFluidRateToFanSpeedConverter : ITypeConverter<FluidDispenseRateType, FanSpeedType>
    {
        public FanSpeedType Convert(FluidDispenseRateType source, FanSpeedType destination, ResolutionContext context)
        {
            switch (source)
            {
                case FluidDispenseRateType.Low: return FanSpeedType.Low;
                case FluidDispenseRateType.High: return FanSpeedType.High;
                default: return FanSpeedType.Mid;
            }
        }
    }

    #endregion Settings

    #region Product Order

    /// <summary>
    /// Stores card preferences as a list of Realm rows, one for each product family.
    /// </summary>
    public class SummaryCardToRealmSummaryCardConverter : IValueConverter<Dictionary<ProductFamily, CardPreference>, IList<RealmCardPreference>>
    {
        public IList<RealmCardPreference> Convert(Dictionary<ProductFamily, CardPreference> sourceMember, ResolutionContext context)
        {
            // A null dictionary gives an empty list. The family is stored as its enum name text.
            // The list follows the dictionary's enumeration order, so SortOrder, not list
            // position, carries the order.
            return (sourceMember ?? new Dictionary<ProductFamily, CardPreference>()).Select(pair => new RealmCardPreference
            {
                ProductFamily = pair.Key.ToString(),
                SortOrder = pair.Value.SortOrder,
                IsVisible = pair.Value.IsVisible
            }).ToList();
        }
    }

    #endregion Product Order
}
