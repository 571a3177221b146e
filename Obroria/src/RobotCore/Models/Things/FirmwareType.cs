/*
 * Firmware categories whose EnumMember and Description hold identical text, so JSON and
 * description lookups see the same names, such as main_ui for MainUI.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models.Things
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FirmwareType
    {
        /// <summary>
        /// Unknown is declared first, so it is the enum's default value.
        /// </summary>
        [EnumMember(Value = "unknown")]
        [Description("unknown")]
        Unknown, 
        
        [EnumMember(Value = "wifi")]
        [Description("wifi")]
        Wifi, 
        
        [EnumMember(Value = "main")]
        [Description("main")]
        Main,
        
        [EnumMember(Value = "main_ui")]
        [Description("main_ui")]
        MainUI,
        
        [EnumMember(Value = "language")]
        [Description("language")]
        Language
    }
}
