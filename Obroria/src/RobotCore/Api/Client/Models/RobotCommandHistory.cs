/*
 * Holds robot command history in two shapes. RobotCommandHistoryResult mirrors the cloud JSON,
 * with each command type as a string, and RobotCommandHistory holds the same fields with the type
 * as CleanCommandType. Both read a device's JSON "serial" into ThingName.
 * ProductsGetLifetimesResult carries each product's lifetime totals, whose fields stay null when
 * the cloud leaves them out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Obroria.Models;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// The commands each robot received over a period, as the cloud sends them.
    /// </summary>
    public class RobotCommandHistoryResult
    {
        [JsonProperty("devices")]
        public List<Device> DevicesList { get; set; }

        public class Device : Record
        {
            /// <summary>
            /// The JSON key is serial, but the value is kept as the product's ThingName.
            /// </summary>
            [JsonProperty("serial")]
            public string ThingName { get; set; }

            [JsonProperty("commands")]
            public List<CleanCommand> Commands { get; set; }
        }

        public class CleanCommand : Record
        {
            [JsonProperty("command")]
            public string CommandType { get; set; }

            [JsonProperty("issuedAtStamp")]
            public long IssuedAtStamp { get; set; }

            [JsonProperty("issuedAtRobotTZ")]
            public DateTime IssuedAtRobotTZ { get; set; }

            [JsonProperty("source")]
            public string Source { get; set; }
        }
    }

    /// <summary>
    /// The robot command history with each command's type read.
    /// </summary>
    public class RobotCommandHistory
    {
        /// <summary>
        /// The classes in RobotCommandHistory carry no JsonProperty names, so if serialized they
        /// use their C# property names.
        /// </summary>
        public List<Device> DevicesList { get; set; }

        public class Device : Record
        {
            public string ThingName { get; set; }
            public List<CleanCommand> Commands { get; set; }
        }

        public class CleanCommand : Record
        {
            public CleanCommandType CommandType { get; set; }
            public long IssuedAtStamp { get; set; }
            public DateTime IssuedAtRobotTZ { get; set; }
            public string Source { get; set; }
        }

        /// <summary>
        /// Unknown is first, so it is value 0 and the default for a CleanCommand whose type was
        /// never set.
        /// </summary>
        public enum CleanCommandType
        {
            Unknown,
            Clean,
            Pause,
            Sleep,
            Dock,
            Stuck,
            ScheduleStart,
            ScheduleStop,
            ScheduleError,
            MapCommand
        }
    }

    /// <summary>
    /// Each product's totals over its whole life.
    /// </summary>
    public class ProductsGetLifetimesResult
    {
        [JsonProperty("devices")]
        public List<Device> DevicesList { get; set; }

        public class Device : Record
        {
            [JsonProperty("serial")]
            public string ThingName { get; set; }

            [JsonProperty("lifetime")]
            public LifeTime LifeTimeData { get; set; }
        }

        public class LifeTime : Record
        {
            /// <summary>
            /// Nullable, like the other totals, so a missing figure reads as null rather than 0,
            /// keeping no data apart from zero.
            /// </summary>
            [JsonProperty("durationMinutes")]
            public double? DurationMinutes { get; set; }

            [JsonProperty("distanceFeet")]
            public double? DistanceFeet { get; set; }

            [JsonProperty("cleanCount")]
            public int? CleanCount { get; set; }
        }
    }
}
