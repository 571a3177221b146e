/*
 * Product families; there are no EnumMember values here, so StringEnumConverter writes member
 * names such as "CrossWave" to JSON, not the Description text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Obroria.RobotCore.Content.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProductFamily
    {
        [Description("robot")]
        Robot,
        [Description("crosswave")]
        CrossWave,
        [Description("airpurifier")]
        AirPurifier
    }
}
