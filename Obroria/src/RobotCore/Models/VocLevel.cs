/*
 * Air quality levels whose Description attribute holds a lowercase label; no JSON converter is
 * attached.
 */
using System.ComponentModel;

namespace Obroria.RobotCore.Models
{
    public enum VocLevel
    {
        [Description("good")]
        Good,
        
        [Description("moderate")]
        Moderate,
        
        [Description("poor")]
        Poor,
    }
}
