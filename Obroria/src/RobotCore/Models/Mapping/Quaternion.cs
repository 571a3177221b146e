/*
 * Maps a ROS quaternion with four float64 components in x, y, z, w order; nothing here normalizes
 * them, and every component defaults to zero.
 */
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("geometry_msgs/Quaternion")]
    public class Quaternion
    {
        [RosMessageField("float64", "x", 1)]
        public double X { get; set; }

        [RosMessageField("float64", "y", 2)]
        public double Y { get; set; }

        [RosMessageField("float64", "z", 3)]
        public double Z { get; set; }

        [RosMessageField("float64", "w", 4)]
        public double W { get; set; }
    }
}
