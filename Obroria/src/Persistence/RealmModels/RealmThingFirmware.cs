/*
 * Holds the latest firmware version strings for one thing, keyed by name so each thing has at most
 * one record.
 */
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmThingFirmware : RealmObject
    {
        [PrimaryKey]
        public string ThingName { get; set; }

        public string LatestFirmwareVersion { get; set; }

        public string LatestFirmwareMainVersion { get; set; }

        public string LatestFirmwareMainUIVersion { get; set; }
    }
}
