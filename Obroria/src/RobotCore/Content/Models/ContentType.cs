/*
 * Content kinds carried as lowercase JSON strings; a string that matches no EnumMember value
 * cannot be read into this enum.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Obroria.RobotCore.Content.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ContentType
    {
        [EnumMember(Value = "video")]
        Video,
        [EnumMember(Value = "blog")]
        Blog,
        [EnumMember(Value = "highlight")]
        Highlight
    }
}
