/*
 * Map commands serialized as camel-case strings. Each member also has an explicit integer from 0
 * to 4, so numeric values stay fixed if members are reordered.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MapCommand
    {
        [EnumMember(Value = "toLocation")]
        ToLocation = 0,

        [EnumMember(Value = "areaClean")]
        AreaClean = 1,

        [EnumMember(Value = "tempZoneClean")]
        TempZoneClean = 2,

        [EnumMember(Value = "genMap")]
        GenMap = 3,

        [EnumMember(Value = "mapClean")]
        MapClean = 4,
    }
}
