/*
 * Serviceable parts named in JSON by camel-case strings such as wheelLeft. StringEnumConverter
 * fails on a string that matches no member.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceType
    {
        [EnumMember(Value = "vac")]
        Vac,

        [EnumMember(Value = "brush")]
        Brush,

        [EnumMember(Value = "filter")]
        Filter,

        [EnumMember(Value = "wheelLeft")]
        WheelLeft,

        [EnumMember(Value = "wheelRight")]
        WheelRight
    }
}
