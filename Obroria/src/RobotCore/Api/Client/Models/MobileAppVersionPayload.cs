/*
 * Version report for the mobile app; the platform is lower-cased when it is set.
 */
using Newtonsoft.Json;
using System;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class MobileAppVersionPayload
    {
        [JsonProperty(PropertyName ="version")]
        public string Version { get; set; }

        private string _platform;
        [JsonProperty(PropertyName = "platform")]
        public string Platform { get { return _platform; } set { _platform = value?.ToLower(); } }
    }
}
