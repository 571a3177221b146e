/*
 * Firmware download states, read and written as lowercase JSON strings. Values are implicit from
 * zero, so default(FirmwareDownloadStatus) is Downloading, not Idle.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Obroria.RobotCore.Api.Client.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FirmwareDownloadStatus
    {
        [EnumMember(Value = "downloading")]
        Downloading,
        [EnumMember(Value = "error")]
        Error,
        [EnumMember(Value = "done")]
        Done,
        [EnumMember(Value = "pending")]
        Pending,
        [EnumMember(Value = "idle")]
        Idle
    }
}
