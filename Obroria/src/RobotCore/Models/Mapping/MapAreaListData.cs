/*
 * Holds a map's area layers, nine lists of stamped polygons, together with a custom packet header
 * and a ROS header. Clone builds a deep copy by copying both headers field by field and cloning
 * every polygon through PolygonStamped.Clone. Equals(object, float) matches the headers exactly
 * and each polygon list in order through the nested comparator, which lets point coordinates
 * differ by up to the given resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RobSharper.Ros.MessageEssentials;

namespace Obroria.RobotCore.Models.Mapping
{
    public class MapAreaListData
    {
        /// <summary>
        /// Defaults describe packet 1 of 1, marked compressed, with decode function 2; Clone copies
        /// these values and Equals compares them exactly.
        /// </summary>
        public MapObroriaHeader ObroriaHeader { get; set; } = new MapObroriaHeader
        {
            CurrentPacket = 1,
            NumberOfPackets = 1,
            IsCompressed = true,
            DecodeFunction = 2
        };

        /// <summary>
        /// Each new instance stamps its header with the current UTC time, converted through RosTime
        /// back to DateTime, so instances built at different moments differ in Stamp and are
        /// unequal under Equals.
        /// </summary>
        public Header RosHeader { get; set; } = new Header
        {
            Seq = 0,
            Stamp = (DateTime) RosTime.FromDateTime(DateTime.UtcNow),
            Frame_id = "ev7,mi0"
        };

        public List<PolygonStamped> CleanAreaDryPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> CleanAreaWetPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> CleanAreaBothPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> KeepOutZoneDryPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> KeepOutZoneWetPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> KeepOutZoneBothPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> RoomPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> VirtualWallPolygonsStamped { get; set; } = new List<PolygonStamped>();

        public List<PolygonStamped> CleanSpotPolygonsStamped { get; set; } = new List<PolygonStamped>();


        /// <summary>
        /// The fresh instance's initializers stamp a new time, but both headers are then replaced
        /// with copies of this one's values, so the copy keeps the original Stamp. string.Copy
        /// throws when Frame_id is null, and ConvertAll throws when any list is null.
        /// </summary>
        public MapAreaListData Clone()
        {
            return new MapAreaListData
            {
                ObroriaHeader = new MapObroriaHeader
                {
                    CurrentPacket = ObroriaHeader.CurrentPacket,
                    NumberOfPackets = ObroriaHeader.NumberOfPackets,
                    IsCompressed = ObroriaHeader.IsCompressed,
                    DecodeFunction = ObroriaHeader.DecodeFunction
                },
                RosHeader = new Header
                {
                    Seq = RosHeader.Seq,
                    Stamp = RosHeader.Stamp,
                    Frame_id = string.Copy(RosHeader.Frame_id)
                },
                CleanAreaDryPolygonsStamped = CleanAreaDryPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                CleanAreaWetPolygonsStamped = CleanAreaWetPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                CleanAreaBothPolygonsStamped = CleanAreaBothPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                KeepOutZoneDryPolygonsStamped = KeepOutZoneDryPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                KeepOutZoneWetPolygonsStamped = KeepOutZoneWetPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                KeepOutZoneBothPolygonsStamped = KeepOutZoneBothPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                RoomPolygonsStamped = RoomPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                VirtualWallPolygonsStamped = VirtualWallPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone()),
                CleanSpotPolygonsStamped = CleanSpotPolygonsStamped.ConvertAll(polygonStamped => polygonStamped.Clone())
            };
        }

        /// <summary>
        /// An overload, not an override of object.Equals: it returns false for null or any object
        /// whose runtime type is not exactly MapAreaListData, including subclasses. Every list
        /// comparison runs before the results are combined, even after an earlier one fails.
        /// </summary>
        public bool Equals(object objectToCompare, float resolution)
        {
            if (objectToCompare == null || GetType() != objectToCompare.GetType())
            {
                return false;
            }

            var mad = objectToCompare as MapAreaListData;
            var mapObroriaHeaderEquals = ObroriaHeader.CurrentPacket.Equals(mad.ObroriaHeader.CurrentPacket) &&
                                 ObroriaHeader.NumberOfPackets.Equals(mad.ObroriaHeader.NumberOfPackets) &&
                                 ObroriaHeader.IsCompressed.Equals(mad.ObroriaHeader.IsCompressed) &&
                                 ObroriaHeader.DecodeFunction.Equals(mad.ObroriaHeader.DecodeFunction);
            // Stamp must match to the DateTime tick, so headers stamped at different moments make
            // the whole comparison false.
            var rosHeaderEquals = RosHeader.Seq.Equals(mad.RosHeader.Seq) &&
                           RosHeader.Stamp.Equals(mad.RosHeader.Stamp) &&
                           RosHeader.Frame_id.Equals(mad.RosHeader.Frame_id);
            // SequenceEqual requires equal counts and the same order, so polygon i is matched only
            // against polygon i of the other list.
            var cleanAreaDryEquals = CleanAreaDryPolygonsStamped.SequenceEqual(mad.CleanAreaDryPolygonsStamped, new PolygonStampedComparator(resolution));
            var cleanAreaWetEquals = CleanAreaWetPolygonsStamped.SequenceEqual(mad.CleanAreaWetPolygonsStamped, new PolygonStampedComparator(resolution));
            var cleanAreaBothEquals = CleanAreaBothPolygonsStamped.SequenceEqual(mad.CleanAreaBothPolygonsStamped, new PolygonStampedComparator(resolution));
            var keepOutZoneDryEquals = KeepOutZoneDryPolygonsStamped.SequenceEqual(mad.KeepOutZoneDryPolygonsStamped, new PolygonStampedComparator(resolution));
            var keepOutZoneWetEquals = KeepOutZoneWetPolygonsStamped.SequenceEqual(mad.KeepOutZoneWetPolygonsStamped, new PolygonStampedComparator(resolution));
            var keepOutZoneBothEquals = KeepOutZoneBothPolygonsStamped.SequenceEqual(mad.KeepOutZoneBothPolygonsStamped, new PolygonStampedComparator(resolution));
            var roomsEquals = RoomPolygonsStamped.SequenceEqual(mad.RoomPolygonsStamped, new PolygonStampedComparator(resolution));
            var virtualWallsEquals = VirtualWallPolygonsStamped.SequenceEqual(mad.VirtualWallPolygonsStamped, new PolygonStampedComparator(resolution));
            var cleanSpotsEquals = CleanSpotPolygonsStamped.SequenceEqual(mad.CleanSpotPolygonsStamped, new PolygonStampedComparator(resolution));

            return mapObroriaHeaderEquals &&
                   rosHeaderEquals &&
                   cleanAreaDryEquals &&
                   cleanAreaWetEquals &&
                   cleanAreaBothEquals &&
                   keepOutZoneDryEquals &&
                   keepOutZoneWetEquals &&
                   keepOutZoneBothEquals &&
                   roomsEquals &&
                   virtualWallsEquals &&
                   cleanSpotsEquals;
        }

        /// <summary>
        /// Treats two stamped polygons as equal when their headers match exactly and every point of
        /// the first lies near some point of the second.
        /// </summary>
        public class PolygonStampedComparator : IEqualityComparer<PolygonStamped>
        {
            /// <summary>
            /// Tolerance applied separately to the X and Y differences; Z is never compared.
            /// </summary>
            float Resolution;

            public PolygonStampedComparator(float resolution)
            {
                Resolution = resolution;
            }

            public bool Equals(PolygonStamped poly1, PolygonStamped poly2)
            {
                // Only points of poly1 are searched for in poly2, so point order is ignored and
                // points found only in poly2 do not change the result. With Resolution 0.05, a
                // point (1.00, 2.00) matches (1.04, 1.97), since both differences are at most
                // 0.05, but not (1.06, 2.00).
                var headerEquals = poly1.Header.Seq.Equals(poly2.Header.Seq) &&
                                   poly1.Header.Stamp.Equals(poly2.Header.Stamp) &&
                                   poly1.Header.Frame_id.Equals(poly2.Header.Frame_id) && poly1.Polygon.Points.All(p1 =>
                                       poly2.Polygon.Points.Any(p2 => Math.Abs(p1.X - p2.X) <= Resolution && Math.Abs(p1.Y - p2.Y) <= Resolution));

                return headerEquals;
            }

            /// <summary>
            /// SequenceEqual calls only Equals, so this hash is not consulted by the comparisons
            /// above.
            /// </summary>
            int IEqualityComparer<PolygonStamped>.GetHashCode(PolygonStamped obj)
            {
                return obj.GetHashCode();
            }
        }

    }
}
