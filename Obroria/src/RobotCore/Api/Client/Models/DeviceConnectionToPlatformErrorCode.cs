/*
 * Maps the JSON error string PAIR_THING_WHITELIST to an enum member; the explicit 1 matters only
 * for integer casts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Obroria.RobotCore.Api.Client.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceConnectionToPlatformErrorCode
    {
        [EnumMember(Value = "PAIR_THING_WHITELIST")]
        ProductNotWhiteListed = 1
    }
}
