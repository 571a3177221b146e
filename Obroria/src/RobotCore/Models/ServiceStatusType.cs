/*
 * Service status values serialized by their EnumMember strings. The JSON text differs from some
 * member names; for example, Ok reads and writes as no.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceStatusType
    {
        [EnumMember(Value = "no")]
        Ok,

        [EnumMember(Value = "soon")]
        Soon,

        [EnumMember(Value = "fix")]
        Fix,

        [EnumMember(Value = "normal")]
        Normal,

        [EnumMember(Value = "need")]
        Need,

        [EnumMember(Value = "critical")]
        Critical
    }
}
