/*
 * Maps a ROS stamped pose, pairing a header with one pose; both start null.
 */
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("geometry_msgs/PoseStamped")]
    public class PoseStamped
    {
        [RosMessageField("Header", "header", 1)]
        public Header Header { get; set; }
        
        [RosMessageField("Pose", "pose", 2)]
        public Pose Pose { get; set; }
    }
}
