/*
 * Clean area size, written to JSON as small or large through StringEnumConverter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CleanArea
    {
        [EnumMember(Value = "small")]
        Small,

        [EnumMember(Value = "large")]
        Large
    }
}
