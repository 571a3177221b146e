/*
 * Firmware notice for a robot, split into three components. Wifi and main each give a version,
 * file name, URL and SHA-256 string. Main_ui gives a file, hash, URL, an image list and a nested
 * set of version strings for main, UI and three language packs.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class NotifyFirmwareRequest
    {
        /// <summary>
        /// Wifi and Main have the same shape but are separate types, so a change to one does not
        /// reach the other.
        /// </summary>
        [JsonProperty(PropertyName = "wifi")]
        public Wifi Wifi { get; set; }

        [JsonProperty(PropertyName = "main_ui")]
        public MainUi MainUi { get; set; }

        [JsonProperty(PropertyName = "main")]
        public Main Main { get; set; }
    }

    public class Wifi
    {
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName ="filename")]
        public string FileName { get; set; }

        [JsonProperty(PropertyName ="url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName ="sha256")]
        public string Sha256 { get; set; }
    }

    public class Main
    {
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string FileName { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "sha256")]
        public string Sha256 { get; set; }
    }

    public class MainUi
    {
        [JsonProperty(PropertyName ="filename")]
        public string FileName { get; set; }

        [JsonProperty(PropertyName ="sha256")]
        public string Sha256 { get; set; }

        [JsonProperty(PropertyName ="url")]
        public string Url { get; set; }

        /// <summary>
        /// Held as a string array; null when "images" is absent.
        /// </summary>
        [JsonProperty(PropertyName ="images")]
        public string[] Images { get; set; }

        /// <summary>
        /// Unlike Wifi and Main, the UI component has no single version string; its versions arrive
        /// in this nested object.
        /// </summary>
        [JsonProperty(PropertyName ="versions")]
        public Version FirmwareVersions { get; set; }
       
    }

    /// <summary>
    /// Inside this namespace the name Version means this class, not System.Version, because types
    /// in the enclosing namespace take precedence over those imported by using directives.
    /// </summary>
    public class Version
    {
        [JsonProperty(PropertyName ="main")]
        public string MainVersion { get; set; }

        [JsonProperty(PropertyName ="ui")]
        public string UiVersion { get; set; }

        [JsonProperty(PropertyName = "lang1")]
        public string LanguageOne { get; set; }

        [JsonProperty(PropertyName = "lang2")]
        public string LanguageTwo { get; set; }

        [JsonProperty(PropertyName = "lang3")]
        public string LanguageThree { get; set; }
    }

}
