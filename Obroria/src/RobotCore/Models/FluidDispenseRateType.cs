/*
 * Fluid dispense rate, written to and read from JSON as the strings low, high and mid.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FluidDispenseRateType
    {
        [EnumMember(Value = "low")]
        Low,
        [EnumMember(Value = "high")]
        High,
        [EnumMember(Value = "mid")]
        Mid
    }
}
