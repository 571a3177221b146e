/*
 * Display brightness settings serialized by their EnumMember strings. Matching uses the JSON
 * names, so member order can change without altering the JSON text.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DisplayIntensity
    {
        [EnumMember(Value = "off")]
        Off,

        [EnumMember(Value = "auto")]
        Auto,

        [EnumMember(Value = "dim")]
        Dim,

        [EnumMember(Value = "bright")]
        Bright,

        [EnumMember(Value = "mid")]
        Mid
    }
}
