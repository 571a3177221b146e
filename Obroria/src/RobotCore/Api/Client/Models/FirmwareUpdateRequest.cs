/*
 * Holds the firmware update bodies and replies. These are a version-to-version update with type
 * and locale, a language-only update, the returned job id, and a job status with date, status and
 * progress.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class FirmwareUpdateRequest
    {
        [JsonProperty("fromVersion")]
        public string FromVersion { get; set; }

        [JsonProperty("toVersion")]
        public string ToVersion { get; set; }

        [JsonProperty("fwType")]
        public string FirmwareType { get; set; }

        [JsonProperty("locale")]
        public string LanguageLocale { get; set; }
    }

    public class LanguageUpdateRequest
    {
        [JsonProperty("fwType")]
        public string FirmwareType { get; set; }

        [JsonProperty("locale")]
        public string LanguageLocale { get; set; }
    }

    public class FirmwareUpdateResponse
    {
        [JsonProperty("jobId")]
        public string JobId { get; set; }
    }

    public class FirmwareUpdateStatusResponse
    {
        /// <summary>
        /// date is read as a plain long number, not parsed into a date.
        /// </summary>
        [JsonProperty("date")]
        public long Date { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("jobId")]
        public string JobId { get; set; }

        /// <summary>
        /// progress is a string here, unlike the int Progress in the download progress model.
        /// </summary>
        [JsonProperty("progress")]
        public string Progress { get; set; }
    }
}
