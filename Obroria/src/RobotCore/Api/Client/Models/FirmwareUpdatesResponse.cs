/*
 * Maps an updates array in which each entry gives a firmware type, version, language and sequence
 * number.
 */
using Obroria.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class FirmwareUpdatesResponse
    {
        [JsonProperty("updates")]
        public FirmwareUpdateRaw[] Updates { get; set; }
    }

    public class FirmwareUpdateRaw
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// sequence is read as an int; nothing here orders the entries by it.
        /// </summary>
        [JsonProperty("sequence")]
        public int Sequence { get; set; }

        [JsonProperty("type")]
        public string FirmwareType { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
