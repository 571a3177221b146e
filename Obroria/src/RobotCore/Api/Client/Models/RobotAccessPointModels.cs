using System.Collections.Generic;
using Newtonsoft.Json;
using Obroria.Models;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// Tells the robot which home network to join, and hands it the pairing token.
    /// </summary>
    public class SetSsidRequest : Record
    {
        [JsonProperty("ssid")]
        public string Ssid { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("security")]
        public string Security { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("token", NullValueHandling = NullValueHandling.Ignore)]
        public string Token { get; set; }
    }

    public class SetSsidResponse : Record
    {
        [JsonProperty("errors")]
        public List<WifiError> Errors { get; set; }
    }

    public class WifiError : Record
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }
    }

    /// <summary>
    /// The robot's answer to the pairing token: the name it has in the cloud.
    /// </summary>
    public class SendTokenToRobotResponse : Record
    {
        [JsonProperty("thingName")]
        public string ThingName { get; set; }
    }

    /// <summary>
    /// The networks the robot sees.
    /// </summary>
    public class SsidInfoResponse : Record
    {
        [JsonProperty("errors")]
        public List<WifiError> Errors { get; set; }

        [JsonProperty("ssids")]
        public List<Ssid> Ssids { get; set; }

        [JsonProperty("macap")]
        public string Macap { get; set; }
    }

    public class Ssid : Record
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("ssid")]
        public string SsidName { get; set; }

        [JsonProperty("bssid")]
        public string Bssid { get; set; }

        [JsonProperty("security")]
        public string Security { get; set; }

        [JsonProperty("channel")]
        public int Channel { get; set; }

        [JsonProperty("rssi")]
        public int Rssi { get; set; }

        [JsonProperty("strength")]
        public int Strength { get; set; }

        /// <summary>
        /// Set on the list entry that lets the user name a network the robot did not find.
        /// </summary>
        [JsonIgnore]
        public bool? IsOtherNetwork { get; set; }
    }

    /// <summary>
    /// The networks the robot found, or that it could not be reached.
    /// </summary>
    public class AvailableNetworkSsids
    {
        public List<Ssid> Ssids { get; set; }

        public bool UnableToCommunicateWithRobot { get; set; }
    }

    /// <summary>
    /// The robot's answer to one chunk of a firmware image.
    /// </summary>
    public class SendFirmwareChunkResponse : Record
    {
        [JsonProperty("received")]
        public long Received { get; set; }

        [JsonProperty("filesize")]
        public long FileSize { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }
    }

    public class SendCertAndKeyResponse : Record
    {
        [JsonProperty("success")]
        public string Success { get; set; }
    }

    /// <summary>
    /// Selects the robot's access point settings.
    /// </summary>
    public class WifiInfoPayload : Record
    {
    }
}
