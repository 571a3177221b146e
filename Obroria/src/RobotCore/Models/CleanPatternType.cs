/*
 * Cleaning pattern, written to and read from JSON as auto or spot through StringEnumConverter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CleanPatternType
    {
        [EnumMember(Value = "auto")]
        Auto,

        [EnumMember(Value = "spot")]
        Spot
    }
}
