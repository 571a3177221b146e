/*
 * Product colors whose Description holds a lowercase name; with no JSON converter they serialize
 * as integers.
 */
using System.ComponentModel;

namespace Obroria.RobotCore.Content.Models
{
    public enum ModelColor
    {
        [Description("")]
        Unspecified,
        [Description("white_accent_copper")]
        IconPetWhiteAccentCopper,
        [Description("black_accent_blue")]
        IconPetBlackAccentBlue,
        [Description("black_accent_purple")]
        IconPetBlackAccentPurple,
        /// <summary>
        /// This Description repeats the IconPet one, as black_accent_purple does below, so a lookup
        /// from description text back to a member cannot tell the product lines apart.
        /// </summary>
        [Description("black_accent_blue")]
        CrosswaveBlackAccentBlue,
        [Description("black_accent_green")]
        CrosswaveBlackAccentGreen,
        [Description("black_accent_purple")]
        CrosswaveBlackAccentPurple,
        [Description("white_accent_blue")]
        CrosswaveWhiteAccentBlue,
        [Description("silver")]
        CrosswaveSilver
    }
}
