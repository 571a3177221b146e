/*
 * Maps the ROS std_msgs/Header message; each attribute gives the ROS type, wire name and field
 * position, so Seq, Stamp and Frame_id serialize in that order.
 */
using System;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("std_msgs/Header")]
    public class Header
    {
        [RosMessageField("uint32", "seq", 1)]
        public uint Seq { get; set; }

        [RosMessageField("time", "stamp", 2)]
        public DateTime Stamp { get; set; }

        [RosMessageField("string", "frame_id", 3)]
        public string Frame_id { get; set; }
    }
}
