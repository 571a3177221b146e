/*
 * Maps a ROS pose: a position and an orientation, where Quaternion is this namespace's class,
 * found before the System.Numerics type that the using directive imports.
 */
using System.Numerics;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("geometry_msgs/Pose")]
    public class Pose
    {
        [RosMessageField("Point", "position", 1)]
        public Point Position { get; set; }
        
        [RosMessageField("Quaternion", "orientation", 2)]
        public Quaternion Orientation { get; set; }
    }
}
