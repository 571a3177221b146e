/*
 * Per-thing alert settings: a refresh-on-launch flag and alert entries marking which alert types
 * were dismissed.
 */
using System.Collections.Generic;
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmThingAlertPreferences : RealmObject
    {
        [PrimaryKey]
        public string ThingName { get; set; }

        public bool ShouldRefreshOnLaunch { get; set; }

        /// <summary>
        /// Getter-only, so entries are added rather than the list replaced.
        /// </summary>
        public IList<RealmAlertPreferences> ProductAlertPreferences { get; }
    }

    public class RealmAlertPreferences : RealmObject
    { 
        public string AlertType { get; set; }

        public bool IsDismissed { get; set; } = false;
    }
}
