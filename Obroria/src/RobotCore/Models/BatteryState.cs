/*
 * Battery levels from full down to off, written as the lowercase EnumMember strings.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    /// <summary>
    /// Without this converter Newtonsoft would write the enum as its integer value instead of a
    /// string.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BatteryState
    {
        [EnumMember(Value = "full")]
        Full,

        [EnumMember(Value = "high")]
        High,

        [EnumMember(Value =  "medium")]
        Medium,

        [EnumMember(Value = "partial")]
        Partial,

        [EnumMember(Value = "low")]
        Low,

        [EnumMember(Value = "warning")]
        Warning,

        [EnumMember(Value = "critical")]
        Critical,

        [EnumMember(Value = "off")]
        Off
    }
}
