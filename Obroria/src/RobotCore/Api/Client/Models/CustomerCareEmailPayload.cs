/*
 * Collects the fields of a customer care message under camelCase JSON keys. These are the topic,
 * device name, language, country, phone number, subject and comment. It also carries the app
 * version and the phone's type, OS, OS version and model number.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class CustomerCareEmailPayload
    {
        [JsonProperty("topic")]
        public string Topic { get; set; }

        [JsonProperty("thingName")]
        public string ThingName { get; set; }

        [JsonProperty("language")]
        public string LanguageIso { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        [JsonProperty("mobileType")]
        public string MobileType { get; set; }

        [JsonProperty("mobileOs")]
        public string MobileOS { get; set; }

        [JsonProperty("mobileOsVersion")]
        public string MobileOsVersion { get; set; }

        [JsonProperty("mobileModelNumber")]
        public string MobileModelNumber { get; set; }
    }
}
