/*
 * Maps a ROS pose array: a header, null by default, and a list of poses that starts empty.
 */
using System.Collections.Generic;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("geometry_msgs/PoseArray")]
    public class PoseArray
    {
        [RosMessageField("Header", "header", 1)]
        public Header Header { get; set; }

        [RosMessageField("Pose[]", "poses", 2)]
        public IList<Pose> Poses { get; set; } = new List<Pose>();
    }
}
