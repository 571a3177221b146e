/*
 * Builds the AutoMapper setup that translates between API result models, domain models, UI models
 * and Realm persistence models for devices, user data, firmware, product details and consumable
 * usage. The static configuration method declares each type pair. GetMapper wraps a newly built
 * configuration in a Mapper whose service constructor resolves types through the SimpleInjector
 * container supplied at construction. Many pairs are registered in both directions: members are
 * matched by name, and custom converters handle members whose shape differs, such as enums held as
 * strings, nested collections and JSON text.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Obroria.VeldeNex.Utils;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Filters;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Repository.Models.Things;
using Obroria.Ui;
using Obroria.Ui.Account;
using Obroria.Ui.Messaging;
using Obroria.Ui.Models;
using Obroria.Ui.ProductControl.Robot;
using Obroria.Utils;
using Obroria.Utils.ValueConverters;
using Newtonsoft.Json.Linq;
using SimpleInjector;

namespace Obroria.VeldeNex
{
    public class ObroriaAutoMapperProvider
    {
        /// <summary>
        /// Handed to each mapper as its service constructor, so it must be set before GetMapper is
        /// called; the static configuration method does not use it.
        /// </summary>
        private readonly Container _container;

        public ObroriaAutoMapperProvider(Container container)
        {
            _container = container;
        }

        /// <summary>
        /// Each call builds a new configuration from scratch. A member or type-level converter
        /// registered here applies to every map that meets those types, so adding a type pair can
        /// change how existing maps treat members of that type.
        /// </summary>
        public static MapperConfiguration ObroriaMapperConfiguration()
        {
            return new MapperConfiguration(cfg =>
            {
                // Members are mapped from properties only: on .NET 7 and later, AutoMapper 10 trips over the generic
                // math methods of the primitive types when it scans methods.
                cfg.ShouldMapMethod = m => false;
                // Maps by matching member names. The reverse map below ignores four
                // ConnectedDevice members, so a device read back from Realm has whatever those
                // members hold after construction rather than values taken from the Realm record.
                cfg.CreateMap<ConnectedDevice, RealmThing>();

                cfg.CreateMap<RealmThing, ConnectedDevice>()
                    .ForMember(d => d.Cleanings, opt => opt.Ignore())
                    .ForMember(d => d.ServiceRequired, opt => opt.Ignore())
                    .ForMember(d => d.Jobs, opt => opt.Ignore())
                    .ForMember(d => d.HasUnrecognizedShadow, opt => opt.Ignore());

                // State and command each map both ways, so a device and its state and command can
                // round-trip through Realm.
                cfg.CreateMap<ConnectedDeviceState, RealmConnectedDeviceState>();

                cfg.CreateMap<RealmConnectedDeviceState, ConnectedDeviceState>();

                cfg.CreateMap<ConnectedDeviceCommand, RealmConnectedDeviceCommand>();

                cfg.CreateMap<RealmConnectedDeviceCommand, ConnectedDeviceCommand>();

                // Robot Command History
                cfg.CreateMap<RobotCommandHistoryResult.CleanCommand, RobotCommandHistory.CleanCommand>()
                    .ForMember(d => d.CommandType, opt => opt.ConvertUsing(new StringToCleanCommandTypeConverter(), src => src.CommandType));

                // The element map that lets the DevicesList MapFrom below convert each list entry;
                // without it, mapping the list would fail for lack of a type map.
                cfg.CreateMap<RobotCommandHistoryResult.Device, RobotCommandHistory.Device>();
                cfg.CreateMap<RobotCommandHistoryResult, RobotCommandHistory>()
                    .ForMember(d => d.DevicesList, opt => opt.MapFrom(m => m.DevicesList));

                // User Data
                cfg.CreateMap<UserDataRaw, UserData>()
                    .ForMember(d => d.ProductSummaryCardPreferences, opt => opt.ConvertUsing(new RawProductCardOrderToProductCardOrderConverter(), src => src.ProductSummaryCards))
                    .ForMember(d => d.LanguagePreference, opt => opt.Ignore());
                // These three raw maps have counterparts in the opposite direction just below.
                // ContactProfile's reverse map has no member override, so its Gender member
                // reaches the raw string through the Gender-to-string map.
                cfg.CreateMap<BillToAddressRaw, BillToAddress>();
                cfg.CreateMap<ShipToAddressRaw, ShipToAddress>();
                cfg.CreateMap<ContactProfileRaw, ContactProfile>()
                    .ForMember(d => d.Gender, opt => opt.ConvertUsing(new StringToGenderEnumConverter(), src => src.Gender));

                cfg.CreateMap<BillToAddress, BillToAddressRaw>();
                cfg.CreateMap<ShipToAddress, ShipToAddressRaw>();
                cfg.CreateMap<ContactProfile, ContactProfileRaw>();

                // These are type-level maps, so they apply to any member of these types in every
                // map. A Gender becomes its enum name via ToString, and a SupportedLanguage is
                // written as its Name and rebuilt from a string with its constructor.
                cfg.CreateMap<Gender, string>().ConvertUsing(src => src.ToString());
                cfg.CreateMap<SupportedLanguage, string>().ConvertUsing(src => src.Name);
                cfg.CreateMap<string, SupportedLanguage>().ConvertUsing(src => new SupportedLanguage(src));

                // Key is ignored in both directions it appears, so mapping into a Realm object
                // never takes a Key from the source. The summary-card preferences are converted
                // separately because their Realm form differs from the domain form.
                cfg.CreateMap<UserData, RealmUserData>()
                    .ForMember(d => d.Key, opt => opt.Ignore())
                    .ForMember(d => d.ProductSummaryCardPreferences, opt => opt.ConvertUsing(new SummaryCardToRealmSummaryCardConverter(), src => src.ProductSummaryCardPreferences));
                cfg.CreateMap<RealmUserData, UserData>()
                    .ForMember(d => d.ProductSummaryCardPreferences, opt => opt.ConvertUsing(new RealmSummaryCardToSummaryCardConverter(), src => src.ProductSummaryCardPreferences));

                cfg.CreateMap<ThingAlertPreferences, RealmThingAlertPreferences>()
                    .ForMember(d => d.ProductAlertPreferences, opt => opt.ConvertUsing(new AlertPreferencesToRealmAlertPreferencesConverter(), src => src.ProductAlertPreferences));
                cfg.CreateMap<RealmThingAlertPreferences, ThingAlertPreferences>()
                    .ForMember(d => d.ProductAlertPreferences, opt => opt.ConvertUsing(new RealmAlertPreferencesToAlertPreferencesConverter(), src => src.ProductAlertPreferences));

                // A nullable DateTime is stored as a tick count, with -1 standing for null. For
                // example, null becomes -1 and maps back to null, while a value with 5 ticks
                // becomes 5 and maps back to new DateTime(5). Real tick counts are never negative,
                // so -1 cannot collide with a date. DateTimeKind is not kept and comes back as
                // Unspecified.
                cfg.CreateMap<DateTime?, long>().ConvertUsing(src => src.HasValue ? src.Value.Ticks : -1);
                cfg.CreateMap<long, DateTime?>().ConvertUsing(src => src != -1 ? new DateTime(src) : (DateTime?)null);

                cfg.CreateMap<RealmBillToAddress, BillToAddress>();
                cfg.CreateMap<BillToAddress, RealmBillToAddress>();

                cfg.CreateMap<RealmShipToAddress, ShipToAddress>();
                cfg.CreateMap<ShipToAddress, RealmShipToAddress>();

                cfg.CreateMap<ContactProfile, RealmContactProfile>()
                    .ForMember(d => d.Key, opt => opt.Ignore());

                cfg.CreateMap<RealmContactProfile, ContactProfile>();

                cfg.CreateMap<UserExperiencePopupData, RealmUserExperiencePopupData>()
                    .ForMember(d => d.Key, opt => opt.Ignore());

                cfg.CreateMap<RealmUserExperiencePopupData, UserExperiencePopupData>();

                cfg.CreateMap<PairingProductContainer, RealmPairingProductContainer>()
                    .ForMember(d => d.Key, opt => opt.Ignore());

                cfg.CreateMap<RealmPairingProductContainer, PairingProductContainer>();

                // CountryIso is lowercased on the way into Realm. The reverse map does not restore
                // the original casing, so a read-back value is always lowercase.
                cfg.CreateMap<SupportedContactLanguageResult, RealmSupportedContactLanguageInformation>()
                    .ForMember(d => d.CountryIso, member => member.ConvertUsing(new StringLowerCaseConverter(), src => src.CountryIso))
                    .ForMember(d => d.Support, opt => opt.ConvertUsing(new SupportedContactLanguageToRealmSupportedContactLanguageConverter(), src => src.Support));

                cfg.CreateMap<RealmSupportedContactLanguageInformation, SupportedContactLanguageResult>()
                    .ForMember(d => d.Support, opt => opt.ConvertUsing(new RealmSupportedContactLanguageToSupportedContactLanguageConverter(), src => src.Support));

                // Builds the air-care view from a generic device. Power, fan level and display
                // brightness all come from DeviceState, the reported command state comes from
                // DeviceCommand, and the MQTT-connecting flag comes from OperationMode. Remaining
                // members match by name.
                cfg.CreateMap<ConnectedDevice, AirCareConnectedDevice>()
                    .ForMember(d => d.PoweredOn, opt => opt.ConvertUsing(new ConnectedDeviceStateToAircarePowerBoolConverter(), source => source.DeviceState))
                    .ForMember(d => d.FanPowerLevel, opt => opt.ConvertUsing(new ConnectedDeviceStateToAircareFanEnumConverter(), source => source.DeviceState))
                    .ForMember(d => d.DisplayBrightness, opt => opt.ConvertUsing(new ConnectedDeviceStateToDisplayStateEnumConverter(), source => source.DeviceState))
                    .ForMember(d => d.ReportedCommandState, opt => opt.ConvertUsing(new ReportedCommandStateToAircareStateConverter(), source => source.DeviceCommand))
                    .ForMember(d => d.ConnectingToMqtt, opt => opt.ConvertUsing(new OperationStatusTypeToIsConnectingBoolConverter(), source => source.OperationMode));

                cfg.CreateMap<RealmThingFirmware, ThingFirmware>();
                cfg.CreateMap<ThingFirmware, RealmThingFirmware>();

                // The firmware type string is turned into the enum, falling back to Unknown when
                // it cannot be converted. FromVersion is not set by this map.
                cfg.CreateMap<FirmwareUpdateRaw, ThingFirmwareUpdate>()
                    .ForMember(dest => dest.FirmwareType, opt => opt.MapFrom(src => EnumUtils<FirmwareType>.ConvertToEnumViaDeserializing(src.FirmwareType, FirmwareType.Unknown)))
                    .ForMember(dest => dest.FromVersion, opt => opt.Ignore());
                
                cfg.CreateMap<RealmThingFirmwareUpdate, ThingFirmwareUpdate>()
                    .ForMember(dest => dest.FirmwareType, opt => opt.MapFrom(src => EnumUtils<FirmwareType>.ConvertToEnumViaDeserializing(src.FirmwareType, FirmwareType.Unknown)));
                
                // Going into Realm, the firmware type is stored as the enum's description string.
                // The map above reads that string back through the same enum conversion, with
                // Unknown as the fallback.
                cfg.CreateMap<ThingFirmwareUpdate, RealmThingFirmwareUpdate>()
                    .ForMember(dest => dest.FirmwareType, opt => opt.MapFrom(src => ((FirmwareType)src.FirmwareType).GetDescription()));
                
                // The update collection needs its own converter in each direction because its
                // Realm form differs from the domain list.
                cfg.CreateMap<ThingFirmwareUpdates, RealmThingFirmwareUpdates>()
                    .ForMember(d => d.FirmwareUpdates, opt => opt.ConvertUsing(new ThingFirmwareUpdatesToRealmConverter(), src => src.FirmwareUpdates));

                cfg.CreateMap<RealmThingFirmwareUpdates, ThingFirmwareUpdates>()
                    .ForMember(d => d.FirmwareUpdates,
                    opt => opt.ConvertUsing(new RealmToThingFirmwareUpdatesConverter(), src => src.FirmwareUpdates));

                // A type-level ConvertUsing replaces member-by-member mapping, so this converter
                // alone decides every member of the resulting device.
                cfg.CreateMap<ConnectedDeviceDelta, ConnectedDevice>().ConvertUsing(new ConnectedDeviceDeltaToConnectedDeviceConverter());

                // Realm holds these product-detail parts as JSON text. Reading deserializes each
                // part into its response type, and the map below serializes them back. Each
                // member's generic type must match in both maps or the round trip fails.
                cfg.CreateMap<RealmGetProductDetailsResponse, GetProductDetailsResponse>()
                    .ForMember(c => c.Consumables, opt => opt.ConvertUsing(new ConvertFromJSON<Dictionary<string, List<ConsumableResponse>>>(), source => source.Consumables))
                    .ForMember(c => c.ProductContent, opt => opt.ConvertUsing( new ConvertFromJSON<ProductContentResponse>(), source => source.ProductContent))
                    .ForMember(c => c.Product, opt => opt.ConvertUsing(new ConvertFromJSON<ProductResponse>(), source => source.Product))
                    .ForMember(c => c.Criteria, opt => opt.ConvertUsing(new ConvertFromJSON<CriteriaResponse>(),source => source.Criteria))
                    .ForMember(c => c.ObroriaAutoReplenishment, opt => opt.ConvertUsing(new ConvertFromJSON<ObroriaAutoReplenishmentResponse>(), source => source.ObroriaAutoReplenishment));

                cfg.CreateMap<GetProductDetailsResponse, RealmGetProductDetailsResponse>()
                    .ForMember(c => c.Consumables, opt => opt.ConvertUsing(new ConvertToJSON<Dictionary<string, List<ConsumableResponse>>>(), source => source.Consumables))
                    .ForMember(c => c.ProductContent, opt => opt.ConvertUsing(new ConvertToJSON<ProductContentResponse>(), source => source.ProductContent))
                    .ForMember(c => c.Product, opt => opt.ConvertUsing(new ConvertToJSON<ProductResponse>(), source => source.Product))
                    .ForMember(c => c.Criteria, opt => opt.ConvertUsing(new ConvertToJSON<CriteriaResponse>(), source => source.Criteria))
                    .ForMember(c => c.ObroriaAutoReplenishment, opt => opt.ConvertUsing(new ConvertToJSON<ObroriaAutoReplenishmentResponse>(), source => source.ObroriaAutoReplenishment));

                // Raw thing data and Realm thing details each go through a single whole-object
                // converter, so nothing here is matched by name.
                cfg.CreateMap<ThingRaw, ThingDetails>().ConvertUsing(new ThingRawToThingDetailsConverter());

                cfg.CreateMap<ThingDetails, RealmThingDetails>().ConvertUsing(new ThingDetailsToRealmThingDetailsConverter());
                cfg.CreateMap<RealmThingDetails, ThingDetails>().ConvertUsing(new RealmThingDetailsToThingDetailsConverter());

                // A command becomes a device state through its converter; the enum-to-string maps
                // that follow are type-level and apply wherever those enums meet a string member.
                cfg.CreateMap<AirCareCommand, ConnectedDeviceState>().ConvertUsing(new AirCommandToConnectedDeviceConverter());

                cfg.CreateMap<AirFanPowerLevel, string>().ConvertUsing(new AirFanPowerLevelToStringConverter());

                cfg.CreateMap<DisplayIntensity, string>().ConvertUsing(new DisplayIntesityToStringConverter());

                // The fan-speed and dispense-rate conversions are registered as a pair so values
                // can go in either direction.
                cfg.CreateMap<FanSpeedType, FluidDispenseRateType>().ConvertUsing(new SpinWaveFanSpeedToFluidRateConverter());
                cfg.CreateMap<FluidDispenseRateType, FanSpeedType>().ConvertUsing(new SpinWaveFluidRateToFanSpeedConverter());

                // Each ConnectedDevice pair below is converted by a dedicated whole-object
                // converter. Because the converter replaces name-based mapping, any new member on
                // either side must be handled inside the converter.
                cfg.CreateMap<ThingDetails, ConnectedDevice>().ConvertUsing(new ThingDetailsToConnectedDevice());

                cfg.CreateMap<ConnectedDevice, ThingDetails>().ConvertUsing(new ConnectedDeviceToThingDetails());

                cfg.CreateMap<ThingFirmware, ConnectedDevice>().ConvertUsing(new ThingFirmwareToConnectedDevice());
                    
                cfg.CreateMap<ConnectedDevice, ThingFirmware>().ConvertUsing(new ConnectedDeviceToThingFirmware());

                cfg.CreateMap<ThingFirmwareUpdates, ConnectedDevice>().ConvertUsing(new ThingFirmwareUpdatesToConnectedDevice());

                cfg.CreateMap<ConnectedDevice, ThingFirmwareUpdates>().ConvertUsing(new ConnectedDeviceToThingFirmwareUpdates());

                cfg.CreateMap<ConnectedDevice, UIMode>().ConvertUsing(new ConnectedDeviceToUIMode());

                // User-config and settings updates follow a two-step path: the DTO becomes an
                // update object, and that update object is then mapped onto a ConnectedDevice.
                cfg.CreateMap<UserConfigDto, UpdateUserConfig>().ConvertUsing(new UserConfigDtoToUpdateUserConfig());

                cfg.CreateMap<UpdateUserConfig, ConnectedDevice>().ConvertUsing(new UpdateUserConfigToConnectedDevice());


                cfg.CreateMap<SettingsDto, UpdateSettings>().ConvertUsing(new SettingsDtoToUpdateSettings());

                cfg.CreateMap<UpdateSettings, ConnectedDevice>().ConvertUsing(new UpdateSettingsToConnectedDevice());

                // Usage lists are mapped element by element using the item maps registered after
                // this pair.
                cfg.CreateMap<RealmUsageForConsumable, UsageForConsumable>().ForMember(d => d.UsageConsumableList,
                    c => c.MapFrom(m => m.UsageConsumableList));
                cfg.CreateMap<UsageForConsumable, RealmUsageForConsumable>().ForMember(d => d.UsageConsumableList,
                    c => c.MapFrom(m => m.UsageConsumableList));

                cfg.CreateMap<RealmUsageConsumableItem, UsageConsumableItem>();
                cfg.CreateMap<UsageConsumableItem, RealmUsageConsumableItem>();
            });
        }

        /// <summary>
        /// Each call builds a new configuration and a new Mapper, so repeated calls repeat the
        /// configuration work.
        /// </summary>
        public IMapper GetMapper()
        {
            var configuration = ObroriaMapperConfiguration();
            // Any type AutoMapper asks to construct through the service constructor is resolved
            // from the container. SimpleInjector throws when it cannot resolve a requested type,
            // so that type must be registered.
            var mapper = new Mapper(configuration, t => _container.GetInstance(t));
            return mapper;
        }
    }
}
