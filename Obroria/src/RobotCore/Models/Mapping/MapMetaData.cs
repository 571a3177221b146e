/*
 * Maps the ROS nav_msgs/MapMetaData message: load time, a float32 resolution, grid width and
 * height as unsigned counts, and an origin pose, in attribute-numbered field order.
 */
using System;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("nav_msgs/MapMetaData")]
    public class MapMetaData
    {
        [RosMessageField("time", "load_time", 1)]
        public DateTime Load_time { get; set; }

        [RosMessageField("float32", "resolution", 2)]
        public Single Resolution { get; set; }

        [RosMessageField("uint32", "width", 3)]
        public uint Width { get; set; }

        [RosMessageField("uint32", "height", 4)]
        public uint Height { get; set; }
        
        [RosMessageField("geometry_msgs/Pose", "origin", 5)]
        public Pose Origin { get; set; }
    }
}
