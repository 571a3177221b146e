/*
 * Operation states with no JSON attributes or converter, so any serialization uses the
 * serializer's defaults rather than fixed string names.
 */
namespace Obroria.RobotCore.Models
{
    
    public enum OperationStatusType
    {
        Docked,
        Docking,
        Starting,
        Cleaning,
        Error,
        Paused,
        Sleep,
        Spot,
        Driving,
        Ready,
        StartingDocking,
        Updating,
        Standby,
        Connecting,
        ConnectedToMqtt,
        Unknown,
        Init
    }
}
