/*
 * Maps a polygon-array message: a header plus three lists of stamped polygons, uint32 labels and
 * float32 likelihoods; the lists start empty, and nothing here keeps their lengths in step.
 */
using System.Collections.Generic;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("jsk_recognition_msgs/PolygonArray")]
    public class PolygonArray
    {
        [RosMessageField("Header", "header", 1)]
        public Header Header { get; set; }
        
        [RosMessageField("PolygonStamped[]", "polygons", 2)]
        public IList<PolygonStamped> Polygons { get; set; } = new List<PolygonStamped>();

        [RosMessageField("uint32[]", "labels", 3)]
        public IList<uint> Labels { get; set; } = new List<uint>();

        [RosMessageField("float32[]", "likelihood", 4)]
        public IList<float> Likelihood { get; set; } = new List<float>();
    }
}
