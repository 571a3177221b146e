/*
 * Registers the app's Realm model types with Realm's default schema, so realms opened with that
 * schema know these types.
 */
using Obroria.Persistence.RealmModels;
using Realms;
using Realms.Schema;
using Realms.Weaving;

class RealmModuleInitializer
{   
    /// <summary>
    /// Preserve keeps the linker from removing Initialize.
    /// </summary>
    [Preserve]
    public static void Initialize()
    {
        // A RealmObject class that is left out of this array is not part of the default schema
        // registered here.
        RealmSchema.AddDefaultTypes(new[]
        {
            typeof(RealmContactProfile),
            typeof(RealmBillToAddress),
            typeof(RealmShipToAddress),
            typeof(RealmGetProductDetailsResponse),
            typeof(RealmPairingProductContainer),
            typeof(RealmSupportedContactLanguageInformation),
            typeof(RealmSupportedContactLanguage),
            typeof(RealmThing),typeof(RealmDeviceUsage),
            typeof(RealmConnectedDeviceState),
            typeof(RealmConnectedDeviceCommand), 
            typeof(RealmThingAlertPreferences), 
            typeof(RealmAlertPreferences),
            typeof(RealmThingDetails), 
            typeof(RealmThingFirmware),
            typeof(RealmThingFirmwareUpdates),
            typeof(RealmThingFirmwareUpdate), 
            typeof(RealmUsageForConsumable),
            typeof(RealmUsageConsumableItem),
            typeof(RealmUserData),
            typeof(RealmCardPreference),
            typeof(RealmUserExperiencePopupData)
            // Add all realm object classes here
        });
    }

}
