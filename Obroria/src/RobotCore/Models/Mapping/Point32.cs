using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    /// <summary>
    /// Single-precision point, the vertex type used by Polygon.
    /// </summary>
    [RosMessage("geometry_msgs/Point32")]
    public class Point32
    {
        [RosMessageField("float32", "x", 1)]
        public float X { get; set; }

        [RosMessageField("float32", "y", 2)]
        public float Y { get; set; }

        [RosMessageField("float32", "z", 3)]
        public float Z { get; set; }

        /// <summary>
        /// Exact comparison of all three coordinates. Tolerant matching lives in
        /// PolygonStampedComparator.
        /// </summary>
        private bool Equals(Point32 point)
        {
            return X == point.X && Y == point.Y && Z == point.Z;
        }

        public override bool Equals(object obj)
        {
            // If we fail any of these tests, we can conclude that obj is not a Point32 instance.
            if (obj == null) return false;
            var point = obj as Point32;
            return point != null && Equals(point);
        }
    }
}
