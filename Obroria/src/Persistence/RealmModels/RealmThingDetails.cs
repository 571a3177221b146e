/*
 * Descriptive record for one thing, keyed by thing name, holding its friendly name, time zone,
 * SKUs, serial number and schedules as strings.
 */
using System;
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmThingDetails : RealmObject
    {
        [PrimaryKey]
        public string ThingName { get; set; }

        public string FriendlyName { get; set; }

        public string TimeZone { get; set; }

        public string Sku { get; set; }

        public string BaseSku { get; set; }

        public string SerialNumber { get; set; }

        public string Schedules { get; set; }
    }
}
