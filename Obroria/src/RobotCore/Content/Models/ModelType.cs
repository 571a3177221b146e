/*
 * Identifies product models, each carrying the same lowercase string in Description and
 * EnumMember. StringEnumConverter writes the EnumMember string to JSON, so both attributes must
 * change together when a member is added or renamed. Values are implicit from 0 in declaration
 * order, so inserting a member shifts every later number, while appending one at the end does not.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Obroria.RobotCore.Content.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModelType
    {
        /// <summary>
        /// SmartClean1 is 0, so an unset ModelType field reads as SmartClean1 rather than Unknown.
        /// </summary>
        [Description("smartclean")]
        [EnumMember(Value = "smartclean")]
        SmartClean1,
        [Description("icon_pet")]
        [EnumMember(Value = "icon_pet")]
        IconPet,
        [Description("crosswave3")]
        [EnumMember(Value = "crosswave3")]
        CrossWave3,
        [Description("cleanview")]
        [EnumMember(Value = "cleanview")]
        CleanView,
        [Description("spinwave")]
        [EnumMember(Value = "spinwave")]
        SpinWave,
        [Description("spinwave2")]
        [EnumMember(Value = "spinwave2")]
        SpinWave2,
        /// <summary>
        /// The wire text differs from the member name here: Air320 is written as "aircare" and
        /// "aircare" reads back as Air320, just as Air280 pairs with "aircare280".
        /// </summary>
        [Description("aircare")]
        [EnumMember(Value = "aircare")]
        Air320,
        [Description("ev775")]
        [EnumMember(Value ="ev775")]
        EV775,
        [Description("crosswavex7")]
        [EnumMember(Value = "crosswavex7")]
        CrossWaveX7,
        [Description("aircare280")]
        [EnumMember(Value = "aircare280")]
        Air280,
        [Description("air180")]
        [EnumMember(Value = "air180")]
        Air180,
        [Description("readyclean")]
        [EnumMember(Value = "readyclean")]
        ReadyClean,
        [Description("virt100")]
        [EnumMember(Value = "virt100")]
        Virt100,
        [Description("spotclean")]
        [EnumMember(Value = "spotclean")]
        SpotClean,
        [Description("icon_spin_dx")]
        [EnumMember(Value = "icon_spin_dx")]
        IconSpinDX,
        [Description("b1_x_c")]
        [EnumMember(Value = "b1_x_c")]
        B1_X_C,
        [Description("vacuum")]
        [EnumMember(Value = "vacuum")]
        Vacuum,
        [Description("dry_vacuum")]
        [EnumMember(Value = "dry_vacuum")]
        DryVacuum,
        [Description("spot")]
        [EnumMember(Value = "spot")]
        Spot,
        [Description("robot")]
        [EnumMember(Value = "robot")]
        ROBOT,
        [Description("crosswave_base")]
        [EnumMember(Value = "crosswave_base")]
        Crosswave_base,
        /// <summary>
        /// Unknown is 21 and Other is 22; a JSON string that matches no member fails to deserialize
        /// instead of mapping to Unknown.
        /// </summary>
        [Description("unknown")]
        [EnumMember(Value = "unknown")]
        Unknown,
        [Description("other")]
        [EnumMember(Value = "other")]
        Other,
        [Description("icon_wifi")]
        [EnumMember(Value = "icon_wifi")]
        IconWifi
    }
}
