/*
 * Maps an items array of firmware entries, each with an id, a name and the language codes it
 * supports.
 */
using Obroria.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetFirmwareInfoByNameResponse : Record
    {
        [JsonProperty("items")]
        public FirmwareObject[] FirmwareObjects { get; set; }
    }

    public class FirmwareObject : Record
    {
        [JsonProperty("firmwareId")]
        public string FirmwareId { get; set; }

        [JsonProperty("name")]
        public string FirmwareName { get; set; }

        /// <summary>
        /// languages arrives as a string array and stays null when the key is absent.
        /// </summary>
        [JsonProperty("languages")]
        public string[] SupportedLanguageCodes { get; set; }
    }
}
