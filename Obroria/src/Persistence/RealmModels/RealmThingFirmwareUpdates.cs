/*
 * Realm models that cache firmware update entries per device: one record per ThingName, each
 * holding a list of update entries.
 */
using System;
using System.Collections.Generic;

using Realms;

namespace Obroria.Persistence.RealmModels
{
	public class RealmThingFirmwareUpdates : RealmObject
	{
        [PrimaryKey]
        public string ThingName { get; set; }

        /// <summary>
        /// Getter-only because Realm supplies the list; entries are added to the returned list, not
        /// assigned.
        /// </summary>
        public IList<RealmThingFirmwareUpdate> FirmwareUpdates { get; }
    }

    public class RealmThingFirmwareUpdate : RealmObject
	{
        public int Sequence { get; set; }

        public string FirmwareType { get; set; }

        public string Language { get; set; }

        public string Version { get; set; }

        public string FromVersion { get; set; }
    }
}
