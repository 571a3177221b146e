/*
 * Notification settings grouped by product line under "smartclean", "crosswave", "aircare" and
 * "general". Only the SmartClean group declares any switches; the other three classes have no
 * members.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class NotificationPreferences
    {
        [JsonProperty(PropertyName = "smartclean")]
        public SmartCleanPreferences SmartCleanPreferences { get; set; }

        [JsonProperty(PropertyName = "crosswave")]
        public CrosswavePreferences CrosswavePreferences { get; set; }

        [JsonProperty(PropertyName = "aircare")]
        public AirCarePreferences AirCarePreferences { get; set; }

        [JsonProperty(PropertyName = "general")]
        public GeneralPreferences GeneralPreferences { get; set; }
    }

    public class SmartCleanPreferences
    {
        /// <summary>
        /// Each switch is a plain bool, so a missing member reads as false rather than unknown.
        /// </summary>
        [JsonProperty(PropertyName = "cleaningErrorNotificationsEnabled")]
        public bool CleaningErrors { get; set; }

        [JsonProperty(PropertyName = "jobStatusNotificationsEnabled")]
        public bool JobStatus { get; set; }

        [JsonProperty(PropertyName = "binFullNotificationsEnabled")]
        public bool BinFull { get; set; }

        [JsonProperty(PropertyName = "scheduleNotificationsEnabled")]
        public bool ScheduleReminders { get; set; }
    }

    /// <summary>
    /// Declares no properties, so it carries no settings from its JSON section, and the same holds
    /// for the AirCare and General groups below.
    /// </summary>
    public class CrosswavePreferences
    {
    }

    public class AirCarePreferences
    {
    }

    public class GeneralPreferences
    {
    }
}
