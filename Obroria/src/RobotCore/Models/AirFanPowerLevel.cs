/*
 * Fan power levels, written to and read from JSON through StringEnumConverter using each
 * EnumMember string.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AirFanPowerLevel
    {
        [EnumMember(Value = "auto")]
        Auto,

        /// <summary>
        /// Level_One through Level_Six appear in JSON as mode1 through mode6, so renaming a member
        /// leaves the JSON text unchanged.
        /// </summary>
        [EnumMember(Value = "mode1")]
        Level_One,

        [EnumMember(Value = "mode2")]
        Level_Two,

        [EnumMember(Value = "mode3")]
        Level_Three,

        [EnumMember(Value = "mode4")]
        Level_Four,

        [EnumMember(Value = "mode5")]
        Level_Five,

        [EnumMember(Value = "mode6")]
        Level_Six,

        [EnumMember(Value = "standby")]
        Standby,
    }
}
