using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Obroria.RobotCore.Models.Mapping;
using RobSharper.Ros.MessageEssentials.Serialization;
using SkiaSharp;

namespace Obroria.Utils.Mapping
{
    /// <summary>
    /// Helpers for the robot's map messages. An area names its type and id in its header's frame id,
    /// as "at{type},ai{id}". Areas drawn in the app get ids from TemporaryAreaIdMin up until the
    /// robot stores them.
    ///
    /// On the wire a map message is a 4-byte header (current packet, number of packets, compressed
    /// flag, decode function), then the ROS1 serialization of the message, zlib-compressed when the
    /// flag is set. The decode function names the message: an occupancy grid, a stamped pose, a
    /// polygon array or a pose array. A message too big for one packet is split into packets
    /// numbered from 1, whose bodies joined in order are the (compressed) message.
    /// </summary>
    public static class MappingUtils
    {
        public const int TemporaryAreaIdMin = 1000;

        public const int OccupancyGridDecode = 0;
        public const int PoseStampedDecode = 1;
        public const int PolygonArrayDecode = 2;
        public const int PoseArrayDecode = 3;

        /// <summary>
        /// One message: its header and its (possibly compressed) body.
        /// </summary>
        public class MapPacket
        {
            public MapObroriaHeader Header { get; set; }
            public byte[] Body { get; set; }
        }

        private static readonly Regex AreaIdPattern = new Regex(@"ai(\d+)");
        private static readonly Regex AreaTypePattern = new Regex(@"at(\d+)");
        private static readonly Regex MapIdPattern = new Regex(@"mi(\d+)");

        /// <summary>
        /// -1 when the frame id names no area id.
        /// </summary>
        public static int GetAreaId(string frameId) => Number(AreaIdPattern, frameId);

        /// <summary>
        /// -1 when the frame id names no area type.
        /// </summary>
        public static int GetAreaType(string frameId) => Number(AreaTypePattern, frameId);

        /// <summary>
        /// The map id from a frame id such as "ev7,mi0"; null when there is none.
        /// </summary>
        public static string GetMapId(string frameId)
        {
            var match = MapIdPattern.Match(frameId ?? string.Empty);
            return match.Success ? match.Groups[1].Value : null;
        }

        public static bool HasTemporaryAreaId(PolygonStamped polygonStamped)
            => GetAreaId(polygonStamped?.Header?.Frame_id) >= TemporaryAreaIdMin;

        private static int Number(Regex pattern, string text)
        {
            var match = pattern.Match(text ?? string.Empty);
            return match.Success && int.TryParse(match.Groups[1].Value, out var number) ? number : -1;
        }

        /// <summary>
        /// The map as a picture: free cells light, occupied cells dark, unknown cells clear. Row 0
        /// of the map is its bottom row. Null when there is no map.
        /// </summary>
        public static SKBitmap HandleMapDataContent(MapUpdateData mapUpdateData)
        {
            if (mapUpdateData?.Map == null || mapUpdateData.Width <= 0 || mapUpdateData.Height <= 0
                || mapUpdateData.Map.Count < mapUpdateData.Width * mapUpdateData.Height)
                return null;

            var bitmap = new SKBitmap(mapUpdateData.Width, mapUpdateData.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
            for (var row = 0; row < mapUpdateData.Height; row++)
            {
                for (var column = 0; column < mapUpdateData.Width; column++)
                {
                    var cell = mapUpdateData.Map[row * mapUpdateData.Width + column];
                    var color = cell < 0 ? SKColors.Transparent
                        : cell >= 50 ? new SKColor(0x2A, 0x3C, 0x5A)
                        : new SKColor(0xE6, 0xEE, 0xF7);
                    bitmap.SetPixel(column, mapUpdateData.Height - 1 - row, color);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// From the robot's map coordinates (metres) to the map picture's pixels.
        /// </summary>
        public static SKPoint TransformFromMapRelativeCoordinates(double x, double y, MapUpdateData mapUpdateData)
        {
            var resolution = mapUpdateData?.Resolution > 0 ? mapUpdateData.Resolution : 1;
            var column = (x - (mapUpdateData?.OriginX ?? 0)) / resolution;
            var row = (y - (mapUpdateData?.OriginY ?? 0)) / resolution;
            return new SKPoint((float)column, (float)((mapUpdateData?.Height ?? 0) - row));
        }

        /// <summary>
        /// From the map picture's pixels to the robot's map coordinates (metres).
        /// </summary>
        public static SKPoint TransformToMapRelativeCoordinates(double x, double y, MapUpdateData mapUpdateData)
        {
            var resolution = mapUpdateData?.Resolution > 0 ? mapUpdateData.Resolution : 1;
            var mapX = x * resolution + (mapUpdateData?.OriginX ?? 0);
            var mapY = ((mapUpdateData?.Height ?? 0) - y) * resolution + (mapUpdateData?.OriginY ?? 0);
            return new SKPoint((float)mapX, (float)mapY);
        }

        /// <summary>
        /// A message as the robot takes it: the header, then the (compressed) serialized message.
        /// </summary>
        public static byte[] Encode(RosMessageSerializer serializer, object message, MapObroriaHeader header)
        {
            var body = new MemoryStream();
            serializer.Serialize(message, body);
            var bytes = body.ToArray();
            if (header.IsCompressed)
            {
                var compressed = new MemoryStream();
                using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                    zlib.Write(bytes, 0, bytes.Length);
                bytes = compressed.ToArray();
            }

            var output = new MemoryStream();
            output.WriteByte((byte)header.CurrentPacket);
            output.WriteByte((byte)header.NumberOfPackets);
            output.WriteByte((byte)(header.IsCompressed ? 1 : 0));
            output.WriteByte((byte)header.DecodeFunction);
            output.Write(bytes, 0, bytes.Length);
            return output.ToArray();
        }

        /// <summary>
        /// Reads the header of a message and the message it carries.
        /// </summary>
        public static T Decode<T>(RosMessageSerializer serializer, byte[] data, out MapObroriaHeader header)
        {
            var packet = ReadPacket(data);
            header = packet.Header;
            return Deserialize<T>(serializer, packet);
        }

        public static MapPacket ReadPacket(byte[] data)
        {
            if (data == null || data.Length < 4)
                throw new InvalidDataException("A map message needs its 4-byte header");
            return new MapPacket
            {
                Header = new MapObroriaHeader
                {
                    CurrentPacket = data[0],
                    NumberOfPackets = data[1],
                    IsCompressed = data[2] != 0,
                    DecodeFunction = data[3]
                },
                Body = data.Skip(4).ToArray()
            };
        }

        public static T Deserialize<T>(RosMessageSerializer serializer, MapPacket packet)
        {
            Stream body = new MemoryStream(packet.Body);
            if (packet.Header.IsCompressed)
            {
                var decompressed = new MemoryStream();
                using (var zlib = new ZLibStream(body, CompressionMode.Decompress))
                    zlib.CopyTo(decompressed);
                decompressed.Position = 0;
                body = decompressed;
            }

            return serializer.Deserialize<T>(body);
        }

        /// <summary>
        /// The messages of a list of packets, the packets of each message joined in order.
        /// </summary>
        public static IEnumerable<MapPacket> JoinPackets(IEnumerable<byte[]> buffers)
        {
            var pending = new List<MapPacket>();
            foreach (var packet in (buffers ?? Enumerable.Empty<byte[]>()).Select(ReadPacket))
            {
                if (packet.Header.NumberOfPackets <= 1)
                {
                    yield return packet;
                    continue;
                }

                pending.Add(packet);
                if (pending.Count == packet.Header.NumberOfPackets)
                {
                    var ordered = pending.OrderBy(p => p.Header.CurrentPacket).ToList();
                    yield return new MapPacket
                    {
                        Header = new MapObroriaHeader { CurrentPacket = 1, NumberOfPackets = 1, IsCompressed = packet.Header.IsCompressed, DecodeFunction = packet.Header.DecodeFunction },
                        Body = ordered.SelectMany(p => p.Body).ToArray()
                    };
                    pending.Clear();
                }
            }
        }
    }
}
