/*
 * Wet or dry mode, with Unknown first as the default value.
 */
namespace Obroria.RobotCore.Models
{
    public enum WetDryConfiguration
    {
        Unknown,
        WetMode,
        DryMode,
    }
}
