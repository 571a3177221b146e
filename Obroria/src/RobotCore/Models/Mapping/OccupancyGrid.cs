/*
 * Maps the ROS occupancy grid: a header, map metadata and a flat array of signed byte cells;
 * Header and Info start null, while Data starts as an empty list.
 */
using System.Collections.Generic;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("nav_msgs/OccupancyGrid")]
    public class OccupancyGrid
    {
        [RosMessageField("Header", "header", 1)]
        public Header Header { get; set; }
        
        [RosMessageField("MapMetaData", "info", 2)]
        public MapMetaData Info { get; set; }
        
        [RosMessageField("int8[]", "data", 3)]
        public IList<sbyte> Data { get; set; } = new List<sbyte>();
    }
}
