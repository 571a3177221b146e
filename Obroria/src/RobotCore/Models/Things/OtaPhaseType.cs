/*
 * Over-the-air update phases; Unknown, listed first, is the default value.
 */
namespace Obroria.RobotCore.Models.Things
{
    public enum OtaPhaseType
    {
        Unknown,
        InProgress, 
        Finalizing,
        Success,
        Timeout,
        Fail
    }
}
