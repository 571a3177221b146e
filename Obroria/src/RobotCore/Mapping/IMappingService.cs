using Obroria.RobotCore.Models.Mapping;
using RobSharper.Ros.MessageEssentials.Serialization;

namespace Obroria.RobotCore.Mapping
{
    /// <summary>
    /// Service for helping us get map information.
    /// </summary>
    public interface IMappingService
    {
        /// <summary>
        /// Serializer for ROS messages from RobSharper.Ros.MessageEssentials.
        /// </summary>
        RosMessageSerializer Serializer { get; }

        /// <summary>
        /// Settable, so any holder of the service can replace the whole pose array.
        /// </summary>
        Pose[] Poses { get; set; }
    }
}
