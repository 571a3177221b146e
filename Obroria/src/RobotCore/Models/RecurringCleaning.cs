/*
 * JSON model of one recurring cleaning schedule. The JSON names differ from the property names:
 * for example, enable, label and start map to Enabled, ScheduleName and StartTime.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Models
{
    public class RecurringCleaning
    {
        [JsonProperty("enable")]
        public bool Enabled { get; set; }

        [JsonProperty("label")]
        public string ScheduleName { get; set; }

        [JsonProperty("start")]
        public string StartTime { get; set; }

        [JsonProperty("days")]
        public List<string> DaysOfWeek { get; set; }

        /// <summary>
        /// Every setting from here down is nullable, so a schedule that omits a field deserializes
        /// with null for it.
        /// </summary>
        [JsonProperty("fanSpeed")]
        public FanSpeedType? FanSpeed { get; set; }

        [JsonProperty("fluidDispenseRate")]
        public FanSpeedType? FluidDispenseRate { get; set; }

        [JsonProperty("cleanArea")]
        public CleanArea? CleanArea { get; set; }

        [JsonProperty("cleanMode")]
        public CleanPatternType? CleanPattern { get; set; }

        /// <summary>
        /// The JSON keys areaid and mapid are all lower case, unlike the camel-case keys around
        /// them.
        /// </summary>
        [JsonProperty("areaid")]
        public int? AreaId { get; set; }

        [JsonProperty("mapid")]
        public string MapId { get; set; }

        [JsonProperty("cleanDuration")]
        public int? CleanDuration { get; set; }

        [JsonProperty("on")]
        public bool? On { get; set; }

        [JsonProperty("airFanSpeed")]
        public AirFanPowerLevel? AirFanSpeed { get; set; }

        [JsonProperty("display")]
        public DisplayIntensity? Display { get; set; }
    }
}
