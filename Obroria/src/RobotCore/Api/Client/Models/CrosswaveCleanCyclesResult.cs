/*
 * Maps a list of devices, each with a serial and a list of daily figures. Each day has a time
 * stamp, minutes, formula and a dirty tank count.
 */
using Obroria.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class CrosswaveCleanCyclesResult
    {
        [JsonProperty("devices")]
        public List<Device> DevicesList { get; set; }


        public class Device : Record
        {
            [JsonProperty("serial")]
            public string ThingName { get; set; }

            [JsonProperty("days")]
            public List<Day> Days { get; set; }
        }

        public class Day : Record
        {
            /// <summary>
            /// dateStamp is read as a plain long number, not parsed into a date.
            /// </summary>
            [JsonProperty("dateStamp")]
            public long TimeStamp { get; set; }

            [JsonProperty("mins")]
            public double Minutes { get; set; }

            [JsonProperty("formula")]
            public double Formula { get; set; }

            [JsonProperty("dirtyTanks")]
            public int DirtyTanks { get; set; }
        }
    }
}
