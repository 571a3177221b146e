/*
 * Operation commands serialized as the lowercase JSON strings dock, clean, pause, sleep and ping.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OperationCommandType
    {
        [EnumMember(Value = "dock")]
        Dock,

        [EnumMember(Value = "clean")]
        Clean,

        [EnumMember(Value = "pause")]
        Pause,

        [EnumMember(Value = "sleep")]
        Sleep,

        [EnumMember(Value = "ping")]
        Ping,
    }
}
