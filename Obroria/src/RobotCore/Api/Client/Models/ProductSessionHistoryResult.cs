/*
 * Per-device cleaning session history, nested four levels deep: devices hold days, days hold
 * sessions, and sessions hold the commands issued during them. Nested types are reached by their
 * full path, such as
 * ProductSessionHistoryResult.ProductSessionHistoryDaysResult.SessionDay.Session.
 */
using Obroria.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class ProductSessionHistoryResult : Record
    {
        [JsonProperty(PropertyName = "devices")]
        public List<ProductSessionHistoryDaysResult> Devices { get; set; }

        public class ProductSessionHistoryDaysResult : Record
        {
            [JsonProperty(PropertyName = "thingName")]
            public string ThingName { get; set; }

            [JsonProperty(PropertyName = "baseSku")]
            public string BaseSku { get; set; }

            [JsonProperty(PropertyName = "days")]
            public List<SessionDay> SessionDays { get; set; }

            public class SessionDay : Record
            {
                /// <summary>
                /// The date is kept as a string, not parsed into a DateTime.
                /// </summary>
                [JsonProperty(PropertyName = "date")]
                public string Date { get; set; }

                [JsonProperty(PropertyName = "sessions")]
                public List<Session> Sessions { get; set; }

                public class Session : Record
                {
                    /// <summary>
                    /// Times are plain doubles, with no unit conversion here.
                    /// </summary>
                    [JsonProperty(PropertyName = "receivedTime")]
                    public double ReceivedTime { get; set; }

                    [JsonProperty(PropertyName = "startTime")]
                    public double StartTime { get; set; }

                    [JsonProperty(PropertyName = "endTime")]
                    public double EndTime { get; set; }

                    [JsonProperty(PropertyName = "runTime")]
                    public double RunTime { get; set; }

                    /// <summary>
                    /// Read from "distance"; the value is stored as received.
                    /// </summary>
                    [JsonProperty(PropertyName = "distance")]
                    public double DistanceFeet { get; set; }

                    /// <summary>
                    /// An int, so a missing member reads as 0.
                    /// </summary>
                    [JsonProperty(PropertyName = "cycles")]
                    public int Cycles { get; set; }

                    [JsonProperty(PropertyName = "commands")]
                    public List<SessionCleanCommand> Commands { get; set; }

                    /// <summary>
                    /// One string per map-data entry; null when "mapData" is absent.
                    /// </summary>
                    [JsonProperty(PropertyName = "mapData")]
                    public string[] MapDataS3Url { get; set; }

                    /// <summary>
                    /// The JSON name is all lower case: "sessionid".
                    /// </summary>
                    [JsonProperty(PropertyName = "sessionid")]
                    public string Sessionid { get; set; }

                    [JsonProperty(PropertyName = "cleaningMode")]
                    public string CleaningMode { get; set; }

                    public class SessionCleanCommand : Record
                    {
                        /// <summary>
                        /// The command type is read into RobotCommandHistory's nested
                        /// CleanCommandType enum.
                        /// </summary>
                        [JsonProperty(PropertyName = "command")]
                        public RobotCommandHistory.CleanCommandType CommandType { get; set; }

                        /// <summary>
                        /// A 32-bit int, so the stamp must fit in int range to deserialize.
                        /// </summary>
                        [JsonProperty(PropertyName = "issuedAtStamp")]
                        public int IssuedAtStamp { get; set; }

                        /// <summary>
                        /// Parsed into a DateTime; no time-zone conversion happens in this class.
                        /// </summary>
                        [JsonProperty(PropertyName = "issuedAtRobotTZ")]
                        public DateTime IssuedAtRobotTZ { get; set; }

                        /// <summary>
                        /// The source is kept as free text.
                        /// </summary>
                        [JsonProperty(PropertyName = "source")]
                        public string Source { get; set; }
                    }
                }
            }
        }
    }
}
