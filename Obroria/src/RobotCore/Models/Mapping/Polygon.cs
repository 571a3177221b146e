/*
 * Maps a ROS polygon as an ordered list of single-precision points that starts empty rather than
 * null.
 */
using System.Collections.Generic;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("geometry_msgs/Polygon")]
    public class Polygon
    {
        [RosMessageField("Point32[]", "points", 1)]
        public IList<Point32> Points { get; set; } = new List<Point32>();
    }
}
