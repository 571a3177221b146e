// Stand-in for a mapping robot's map (the robot side of {stage}/{thing}/mapcontrol): each robot holds a small
// occupancy grid of its home, its dock and its own position, and the areas (zones, keep-outs, virtual walls) drawn on
// it. It answers the app's map requests on {stage}/{thing}/mapping/{n} as ROS1 messages (RobSharper stand-in) behind the
// 4-byte map packet header, and stores the areas the app creates or deletes, giving drawn ones (ids from 1000) its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using RobSharper.Ros.MessageEssentials;
using RobSharper.Ros.MessageEssentials.Serialization;

namespace Obroria.Stubs.Cloud
{
    public class RobotMap
    {
        public const int OccupancyGrid = 0, PoseStamped = 1, PolygonArray = 2;       // the packet header's decode functions
        public const int MapUpdate = 20, DockPose = 21, RobotPose = 22;             // topic numbers; areas use their type (1-9)
        public const int TemporaryAreaIdMin = 1000;

        public int Id;
        public float Resolution = 0.05f;
        public int Width, Height;
        public sbyte[] Cells;
        public double DockX, DockY, RobotX, RobotY;
        public List<RosPolygonStamped> Areas = new List<RosPolygonStamped>();
        /// <summary>When the robot last sent its area lists (each list's stamp is later).</summary>
        public DateTime AreasSent;

        /// <summary>A plain rectangular room: walls on its border, free floor inside, the robot on its dock by the bottom wall.</summary>
        public static RobotMap Room(int width, int height)
        {
            var map = new RobotMap { Width = width, Height = height, Cells = new sbyte[width * height] };
            for (var row = 0; row < height; row++)
                for (var column = 0; column < width; column++)
                    map.Cells[row * width + column] = (sbyte)(row == 0 || column == 0 || row == height - 1 || column == width - 1 ? 100 : 0);
            map.DockX = map.RobotX = width * map.Resolution / 2;
            map.DockY = map.RobotY = 2 * map.Resolution;
            return map;
        }

        static readonly RosMessageSerializer Serializer = new RosMessageSerializer(new MessageTypeRegistry());

        public static int Number(string frameId, string key)
        {
            var match = Regex.Match(frameId ?? "", key + @"(\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : -1;
        }

        /// <summary>The commands a map control names in its "cmd" list.</summary>
        public static List<string> Commands(JsonObject control) => (control["cmd"] as JsonArray)?.Select(c => c?.ToString()).ToList() ?? new List<string>();

        /// <summary>The zone commands: createArea replaces the areas with the set the app sent, deleteArea drops one, or all
        /// its clean zones, keep-outs and walls (rooms and clean spots stay).</summary>
        public void Control(List<string> commands, JsonObject control)
        {
            if (commands.Contains("createArea") && Json.Str(control, "data") is string data)
            {
                var sent = ReadPacket<RosPolygonArray>(Convert.FromBase64String(data)).Polygons;
                foreach (var area in sent.Where(a => Number(a.Header?.FrameId, "ai") >= TemporaryAreaIdMin))
                {
                    var id = Enumerable.Range(1, TemporaryAreaIdMin - 1).First(i => !sent.Any(a => Number(a.Header?.FrameId, "ai") == i));
                    area.Header.FrameId = Regex.Replace(area.Header.FrameId, @"ai\d+", "ai" + id);
                }
                Areas = sent;
            }
            if (commands.Contains("deleteArea"))
            {
                var areaId = int.TryParse(Json.Str(control, "areaid"), out var n) ? n : (int?)null;
                Areas.RemoveAll(a => areaId == null ? Number(a.Header?.FrameId, "at") is not (7 or 9) : Number(a.Header?.FrameId, "ai") == areaId);
            }
        }

        /// <summary>The messages a map control asks for, by topic number: the map, the dock, the robot, and (asked for, or
        /// after a change) every area type's list, an empty one included.</summary>
        public IEnumerable<(int Topic, byte[] Payload)> Answer(List<string> commands)
        {
            var frame = $"mi{Id}";
            if (commands.Contains("sendMap") || commands.Contains("sendRobotLocation"))
                yield return (MapUpdate, Packet(OccupancyGrid, new RosOccupancyGrid
                {
                    Header = Header($"ev{MapUpdate},{frame}"),
                    Info = new RosMapMetaData { LoadTime = Header("").Stamp, Resolution = Resolution, Width = (uint)Width, Height = (uint)Height, Origin = Pose(0, 0) },
                    Data = Cells
                }));
            if (commands.Contains("sendDockCoord"))
                yield return (DockPose, Packet(PoseStamped, new RosPoseStamped { Header = Header($"dock,{frame}"), Pose = Pose(DockX, DockY) }));
            if (commands.Contains("sendRobotCoord"))
                yield return (RobotPose, Packet(PoseStamped, new RosPoseStamped { Header = Header($"robot,{frame}"), Pose = Pose(RobotX, RobotY) }));
            if (!commands.Contains("sendArea") && !commands.Contains("createArea") && !commands.Contains("deleteArea")) yield break;
            AreasSent = DateTime.UtcNow;
            for (var type = 1; type <= 9; type++)
            {
                var ofType = Areas.Where(a => Number(a.Header?.FrameId, "at") == type).ToList();
                yield return (type, Packet(PolygonArray, new RosPolygonArray
                {
                    Header = Header($"ev{type},{frame}"),
                    Polygons = ofType,
                    Labels = ofType.Select(_ => (uint)type).ToList()
                }));
            }
        }

        static RosHeader Header(string frameId) => new RosHeader { Stamp = RosTime.FromDateTime(DateTime.UtcNow), FrameId = frameId };

        static RosPose Pose(double x, double y) => new RosPose { Position = new RosPoint { X = x, Y = y }, Orientation = new RosQuaternion { W = 1 } };

        /// <summary>One packet: current packet, packet count, compressed flag, decode function, then the zlib-compressed message.</summary>
        static byte[] Packet(int decodeFunction, object message)
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 1, 1, 1, (byte)decodeFunction });
            using (var zlib = new ZLibStream(output, CompressionLevel.Optimal, true))
                Serializer.Serialize(message, zlib);
            return output.ToArray();
        }

        static T ReadPacket<T>(byte[] packet)
        {
            Stream body = new MemoryStream(packet, 4, packet.Length - 4);
            if (packet[2] != 0) body = new ZLibStream(body, CompressionMode.Decompress);
            return Serializer.Deserialize<T>(body);
        }
    }

    public partial class Store
    {
        /// <summary>Each mapping robot's map by thing name; a robot asked about its map for the first time has mapped a plain room.</summary>
        public readonly Dictionary<string, RobotMap> Maps = new Dictionary<string, RobotMap>();
        /// <summary>Set by the broker: publishes a binary message to every subscriber.</summary>
        public Action<string, byte[]> PublishBytes = (topic, payload) => { };

        public RobotMap MapOf(Thing t) => Maps.TryGetValue(t.Name, out var map) ? map : Maps[t.Name] = RobotMap.Room(40, 30);

        /// <summary>After the robot has answered a map control on {stage}/{thing}/mapcontrol/resp: publishes what it asked for
        /// on {stage}/{thing}/mapping/{n}.</summary>
        public void AnswerMapControl(Thing t, string stage, JsonObject control)
        {
            foreach (var (topic, payload) in MapOf(t).Answer(RobotMap.Commands(control)))
                PublishBytes($"{stage}/{t.Name}/mapping/{topic}", payload);
        }
    }

    [RosMessage("std_msgs/Header")]
    public class RosHeader
    {
        [RosMessageField("uint32", "seq", 1)] public uint Seq { get; set; }
        [RosMessageField("time", "stamp", 2)] public RosTime Stamp { get; set; }
        [RosMessageField("string", "frame_id", 3)] public string FrameId { get; set; }
    }

    [RosMessage("geometry_msgs/Point")]
    public class RosPoint
    {
        [RosMessageField("float64", "x", 1)] public double X { get; set; }
        [RosMessageField("float64", "y", 2)] public double Y { get; set; }
        [RosMessageField("float64", "z", 3)] public double Z { get; set; }
    }

    [RosMessage("geometry_msgs/Quaternion")]
    public class RosQuaternion
    {
        [RosMessageField("float64", "x", 1)] public double X { get; set; }
        [RosMessageField("float64", "y", 2)] public double Y { get; set; }
        [RosMessageField("float64", "z", 3)] public double Z { get; set; }
        [RosMessageField("float64", "w", 4)] public double W { get; set; }
    }

    [RosMessage("geometry_msgs/Pose")]
    public class RosPose
    {
        [RosMessageField("geometry_msgs/Point", "position", 1)] public RosPoint Position { get; set; }
        [RosMessageField("geometry_msgs/Quaternion", "orientation", 2)] public RosQuaternion Orientation { get; set; }
    }

    [RosMessage("geometry_msgs/PoseStamped")]
    public class RosPoseStamped
    {
        [RosMessageField("std_msgs/Header", "header", 1)] public RosHeader Header { get; set; }
        [RosMessageField("geometry_msgs/Pose", "pose", 2)] public RosPose Pose { get; set; }
    }

    [RosMessage("nav_msgs/MapMetaData")]
    public class RosMapMetaData
    {
        [RosMessageField("time", "load_time", 1)] public RosTime LoadTime { get; set; }
        [RosMessageField("float32", "resolution", 2)] public float Resolution { get; set; }
        [RosMessageField("uint32", "width", 3)] public uint Width { get; set; }
        [RosMessageField("uint32", "height", 4)] public uint Height { get; set; }
        [RosMessageField("geometry_msgs/Pose", "origin", 5)] public RosPose Origin { get; set; }
    }

    [RosMessage("nav_msgs/OccupancyGrid")]
    public class RosOccupancyGrid
    {
        [RosMessageField("std_msgs/Header", "header", 1)] public RosHeader Header { get; set; }
        [RosMessageField("nav_msgs/MapMetaData", "info", 2)] public RosMapMetaData Info { get; set; }
        [RosMessageField("int8[]", "data", 3)] public sbyte[] Data { get; set; }
    }

    [RosMessage("geometry_msgs/Point32")]
    public class RosPoint32
    {
        [RosMessageField("float32", "x", 1)] public float X { get; set; }
        [RosMessageField("float32", "y", 2)] public float Y { get; set; }
        [RosMessageField("float32", "z", 3)] public float Z { get; set; }
    }

    [RosMessage("geometry_msgs/Polygon")]
    public class RosPolygon
    {
        [RosMessageField("geometry_msgs/Point32[]", "points", 1)] public List<RosPoint32> Points { get; set; } = new List<RosPoint32>();
    }

    [RosMessage("geometry_msgs/PolygonStamped")]
    public class RosPolygonStamped
    {
        [RosMessageField("std_msgs/Header", "header", 1)] public RosHeader Header { get; set; }
        [RosMessageField("geometry_msgs/Polygon", "polygon", 2)] public RosPolygon Polygon { get; set; }
    }

    [RosMessage("jsk_recognition_msgs/PolygonArray")]
    public class RosPolygonArray
    {
        [RosMessageField("std_msgs/Header", "header", 1)] public RosHeader Header { get; set; }
        [RosMessageField("geometry_msgs/PolygonStamped[]", "polygons", 2)] public List<RosPolygonStamped> Polygons { get; set; } = new List<RosPolygonStamped>();
        [RosMessageField("uint32[]", "labels", 3)] public List<uint> Labels { get; set; } = new List<uint>();
        [RosMessageField("float32[]", "likelihood", 4)] public List<float> Likelihood { get; set; } = new List<float>();
    }
}
