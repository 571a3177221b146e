/*
 * Pairs a ROS header with a polygon and adds copying and value equality; Equals compares sequence
 * number, frame id and points in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    [RosMessage("geometry_msgs/PolygonStamped")]
    public class PolygonStamped
    {
        [RosMessageField("Header", "header", 1)]
        public Header Header { get; set; }
        
        [RosMessageField("Polygon", "polygon", 2)]
        public Polygon Polygon { get; set; }
        
        public PolygonStamped Clone()
        {
            // The clone always gets a non-null Polygon, empty when the source has none; the new
            // list holds the same Point32 objects, so changing a point's coordinates shows in
            // both.
            return new PolygonStamped
            {
                Header = Header == null ? null : new Header
                {
                    Seq = Header.Seq,
                    Stamp = Header.Stamp,
                    Frame_id = Header.Frame_id
                },
                Polygon = new Polygon
                {
                    Points = new List<Point32>(Polygon?.Points ?? Enumerable.Empty<Point32>())
                }
            };
        }
        
        /// <summary>
        /// Stamp is not compared, and points must match in the same order with exact float equality
        /// through Point32.Equals; a null Header or Polygon on either side throws.
        /// </summary>
        private bool Equals(PolygonStamped poly)
        {
            return Header.Seq == poly.Header.Seq &&
                Header.Frame_id.Equals(poly.Header.Frame_id) &&
                Polygon.Points.SequenceEqual(poly.Polygon.Points);
        }

        public override bool Equals(object obj)
        {
            // If we fail any of these tests, we can conclude that obj is not a PolygonStamped instance.
            if (obj == null) return false;
            var p = obj as PolygonStamped;
            return p != null && Equals(p);
        }
    }
}
