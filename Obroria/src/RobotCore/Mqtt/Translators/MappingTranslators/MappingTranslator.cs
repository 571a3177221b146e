/*
 * Turns the robot's binary map messages into MappingMessage objects in two ways.
 * Translate(IncomingMessage) handles one live MQTT message: the topic's last segment picks the
 * payload type, and the result carries one kind of data. It returns None for ignored area numbers
 * and for any error. Translate(List<byte[]>) rebuilds a recorded session by joining packets and
 * merging every message into one result. There, each message's type comes from its header's decode
 * function rather than a topic. Both paths share the MapUpdate, Location and AreaList helpers, so
 * a change there affects live and recorded maps alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Mqtt.Models;
using Obroria.Redux;
using Obroria.RobotCore.Mapping;
using Obroria.RobotCore.Models.Mapping;
using Obroria.Utils.Mapping;
using StructuredLogging;

namespace Obroria.RobotCore.Mqtt.Translators.MappingTranslators
{
    /// <summary>
    /// Reads the robot's map messages, {stage}/{thing}/mapping/{n}: n is a ROSEventType for the map,
    /// the dock and robot positions and the cleaning path, or a ROSAreaType for a list of areas of
    /// that type. The message layout is described on MappingUtils.
    /// </summary>
    public class MappingTranslator : ITranslator
    {
        /// <summary>
        /// The kinds of area a map holds; an area's type is the "at" number of its frame id.
        /// </summary>
        public enum ROSAreaType
        {
            /// <summary>
            /// Type 0 has no topic and no list, so areas of this type are dropped on both paths.
            /// </summary>
            AreaTypeMin = 0,
            CleanAreaDry = 1,
            CleanAreaWet = 2,
            CleanAreaBoth = 3,
            KeepOutDry = 4,
            KeepOutWet = 5,
            KeepOutBoth = 6,
            Room = 7,
            VirtualWall = 8,
            CleanSpot = 9,
            /// <summary>
            /// Types 10 to 15 also have no topic or list. Live messages with these numbers are
            /// ignored, and session areas of these types are dropped.
            /// </summary>
            ExcludeTargetCleanArea = 10,
            OtherKeepIn = 11,
            OtherKeepOut = 12,
            OtherKeepOutAreaBoth = 13,
            OtherKeepOutDry = 14,
            OtherKeepOutWet = 15
        }

        public enum ROSEventType
        {
            /// <summary>
            /// Event numbers start at 20, above every area type, so one number on the topic's last
            /// segment can select either enum.
            /// </summary>
            MapUpdate = 20,
            DockPose = 21,
            RobotPose = 22,
            CleaningPath = 23
        }

        private readonly IMappingService _mappingService;

        public MappingTranslator(IMappingService mappingService)
        {
            _mappingService = mappingService;
        }

        public Option<IMessage> Translate(IncomingMessage message)
        {
            try
            {
                // The last topic segment must be an integer; for example, ".../mapping/22" gives
                // 22, a robot pose. A non-numeric segment throws FormatException, which is caught
                // below and returns None.
                var number = int.Parse(message.Topic.Substring(message.Topic.LastIndexOf('/') + 1));
                var mappingMessage = new MappingMessage { ThingId = MqttHelpers.GetThingFromTopic(message.Topic) };
                var serializer = _mappingService.Serializer;
                MapObroriaHeader header;
                switch (number)
                {
                    case (int)ROSEventType.MapUpdate:
                        // Decode also fills header with the message-layout header, which is kept
                        // next to the ROS header in the output.
                        var grid = MappingUtils.Decode<OccupancyGrid>(serializer, message.BinaryPayload, out header);
                        mappingMessage.MessageTopic = MappingMessage.Topic.MapUpdate;
                        // The map id comes from the ROS frame id. A missing ROS header passes null
                        // to GetMapId.
                        mappingMessage.MapId = MappingUtils.GetMapId(grid.Header?.Frame_id);
                        mappingMessage.MapUpdateData = MapUpdate(grid, header);
                        break;
                    case (int)ROSEventType.DockPose:
                    // Dock and robot poses share one payload type and differ only by the topic
                    // number.
                    case (int)ROSEventType.RobotPose:
                        var pose = MappingUtils.Decode<PoseStamped>(serializer, message.BinaryPayload, out header);
                        var location = Location(pose, header);
                        mappingMessage.MapId = MappingUtils.GetMapId(pose.Header?.Frame_id);
                        if (number == (int)ROSEventType.DockPose)
                        {
                            mappingMessage.MessageTopic = MappingMessage.Topic.DockLocation;
                            mappingMessage.DockLocationData = location;
                        }
                        else
                        {
                            mappingMessage.MessageTopic = MappingMessage.Topic.RobotLocation;
                            mappingMessage.RobotLocationData = location;
                        }
                        break;
                    case (int)ROSEventType.CleaningPath:
                        var path = MappingUtils.Decode<PoseArray>(serializer, message.BinaryPayload, out header);
                        mappingMessage.MessageTopic = MappingMessage.Topic.CleaningPath;
                        mappingMessage.MapId = MappingUtils.GetMapId(path.Header?.Frame_id);
                        // Poses is copied into a new list rather than shared with the decoded
                        // array.
                        mappingMessage.CleaningPathData = new MapCleaningPathData
                        {
                            ObroriaHeader = header,
                            RosHeader = path.Header,
                            Poses = path.Poses.ToList()
                        };
                        break;
                    default:
                        // Any number not handled above is taken as an area type. Casting an
                        // out-of-range int to the enum does not fail, so, for example, 99 reaches
                        // TopicFor, gets Unknown and is dropped.
                        var areaType = (ROSAreaType)number;
                        var topic = TopicFor(areaType);
                        if (topic == MappingMessage.Topic.Unknown)
                        {
                            StructuredLogger.Debug($"Disregarding map message on {message.Topic}");
                            return Option<IMessage>.None;
                        }

                        // Decoding happens only after the topic is known, so ignored area numbers
                        // are never decoded.
                        var areas = MappingUtils.Decode<PolygonArray>(serializer, message.BinaryPayload, out header);
                        mappingMessage.MessageTopic = topic;
                        mappingMessage.MapId = MappingUtils.GetMapId(areas.Header?.Frame_id);
                        mappingMessage.AreaListData = new MapAreaListData { ObroriaHeader = header, RosHeader = areas.Header };
                        // Every polygon in a live message goes to the one list for the topic's
                        // area type, whatever its own frame id says. AreaList cannot return null
                        // here because it accepts the same nine types as TopicFor.
                        AreaList(mappingMessage.AreaListData, areaType).AddRange(areas.Polygons);
                        break;
                }

                // Relies on an implicit conversion from the message to a Some option.
                return mappingMessage;
            }
            catch (Exception ex)
            {
                // Any failure, from parsing the topic to decoding, is logged with the full
                // exception, and the message is dropped rather than thrown to the caller.
                StructuredLogger.Error($"Error decoding map message on {message.Topic}: {ex}");
                return Option<IMessage>.None;
            }
        }

        /// <summary>
        /// A recorded session's map: each buffer is one message (or one packet of one) in the map
        /// message layout, its decode function naming the message (see MappingUtils). Packets of a
        /// message are joined in order; areas go to the lists of their types.
        /// </summary>
        public MappingMessage Translate(List<byte[]> buffers)
        {
            // The result is always a MapUpdate message, even when no buffer holds a grid.
            var mappingMessage = new MappingMessage { MessageTopic = MappingMessage.Topic.MapUpdate };
            var serializer = _mappingService.Serializer;
            // Each joined message is decoded on its own. A failing one is logged and skipped, and
            // the rest still fill the result.
            foreach (var message in MappingUtils.JoinPackets(buffers))
            {
                try
                {
                    // A decode function that matches none of the four cases leaves the message
                    // unused.
                    switch (message.Header.DecodeFunction)
                    {
                        case MappingUtils.OccupancyGridDecode:
                            var grid = MappingUtils.Deserialize<OccupancyGrid>(serializer, message);
                            // The first grid's map id is kept. A later grid replaces the map data
                            // but not the id.
                            mappingMessage.MapId = mappingMessage.MapId ?? MappingUtils.GetMapId(grid.Header?.Frame_id);
                            mappingMessage.MapUpdateData = MapUpdate(grid, message.Header);
                            break;
                        case MappingUtils.PoseStampedDecode:
                            var pose = MappingUtils.Deserialize<PoseStamped>(serializer, message);
                            // With no topic number, a pose counts as the dock when its frame id
                            // contains "dock". Any other pose, or one with a missing frame id, is
                            // the robot. A later pose of the same kind replaces the earlier one.
                            if (pose.Header?.Frame_id?.Contains("dock") == true)
                                mappingMessage.DockLocationData = Location(pose, message.Header);
                            else
                                mappingMessage.RobotLocationData = Location(pose, message.Header);
                            break;
                        case MappingUtils.PolygonArrayDecode:
                            var areas = MappingUtils.Deserialize<PolygonArray>(serializer, message);
                            // The first area message creates the list data and its headers, and
                            // later ones add to it. Unlike the live path, each polygon is filed by
                            // the type in its own frame id, and types without a list are dropped
                            // through AreaList's null.
                            mappingMessage.AreaListData = mappingMessage.AreaListData ?? new MapAreaListData { ObroriaHeader = message.Header, RosHeader = areas.Header };
                            foreach (var area in areas.Polygons)
                                AreaList(mappingMessage.AreaListData, (ROSAreaType)MappingUtils.GetAreaType(area.Header?.Frame_id))?.Add(area);
                            break;
                        case MappingUtils.PoseArrayDecode:
                            var path = MappingUtils.Deserialize<PoseArray>(serializer, message);
                            // A later path replaces an earlier one rather than extending it.
                            mappingMessage.CleaningPathData = new MapCleaningPathData { ObroriaHeader = message.Header, RosHeader = path.Header, Poses = path.Poses.ToList() };
                            break;
                    }
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error decoding a session map message: {ex}");
                }
            }

            return mappingMessage;
        }

        /// <summary>
        /// Missing grid info gives zero width, height, origin and resolution instead of an
        /// exception. Width and Height are cast to int.
        /// </summary>
        private static MapUpdateData MapUpdate(OccupancyGrid grid, MapObroriaHeader header) => new MapUpdateData
        {
            ObroriaHeader = header,
            RosHeader = grid.Header,
            Map = grid.Data.ToList(),
            Width = (int)(grid.Info?.Width ?? 0),
            Height = (int)(grid.Info?.Height ?? 0),
            OriginX = grid.Info?.Origin?.Position?.X ?? 0,
            OriginY = grid.Info?.Origin?.Position?.Y ?? 0,
            Resolution = grid.Info?.Resolution ?? 0
        };

        /// <summary>
        /// A missing pose or position reads as (0, 0). Only the position is carried over, not the
        /// orientation.
        /// </summary>
        private static MapLocationData Location(PoseStamped pose, MapObroriaHeader header) => new MapLocationData
        {
            ObroriaHeader = header,
            RosHeader = pose.Header,
            X = pose.Pose?.Position?.X ?? 0,
            Y = pose.Pose?.Position?.Y ?? 0
        };

        /// <summary>
        /// Maps the nine area types that have a topic. Any other value, including 0 and 10 to 15,
        /// gives Unknown, which Translate treats as a message to drop.
        /// </summary>
        private static MappingMessage.Topic TopicFor(ROSAreaType areaType)
        {
            switch (areaType)
            {
                case ROSAreaType.CleanAreaDry: return MappingMessage.Topic.CleanAreaDry;
                case ROSAreaType.CleanAreaWet: return MappingMessage.Topic.CleanAreaWet;
                case ROSAreaType.CleanAreaBoth: return MappingMessage.Topic.CleanAreaBoth;
                case ROSAreaType.KeepOutDry: return MappingMessage.Topic.KeepoutDry;
                case ROSAreaType.KeepOutWet: return MappingMessage.Topic.KeepoutWet;
                case ROSAreaType.KeepOutBoth: return MappingMessage.Topic.KeepoutBoth;
                case ROSAreaType.Room: return MappingMessage.Topic.Room;
                case ROSAreaType.VirtualWall: return MappingMessage.Topic.VirtualWall;
                case ROSAreaType.CleanSpot: return MappingMessage.Topic.CleanSpot;
                default: return MappingMessage.Topic.Unknown;
            }
        }

        /// <summary>
        /// The list of an area list that holds areas of the given type; null for a type it has no
        /// list for.
        /// </summary>
        public static List<PolygonStamped> AreaList(MapAreaListData areaListData, ROSAreaType areaType)
        {
            // Must accept the same types as TopicFor. A type added there but not here would make
            // the live path's AddRange run on null.
            switch (areaType)
            {
                case ROSAreaType.CleanAreaDry: return areaListData.CleanAreaDryPolygonsStamped;
                case ROSAreaType.CleanAreaWet: return areaListData.CleanAreaWetPolygonsStamped;
                case ROSAreaType.CleanAreaBoth: return areaListData.CleanAreaBothPolygonsStamped;
                case ROSAreaType.KeepOutDry: return areaListData.KeepOutZoneDryPolygonsStamped;
                case ROSAreaType.KeepOutWet: return areaListData.KeepOutZoneWetPolygonsStamped;
                case ROSAreaType.KeepOutBoth: return areaListData.KeepOutZoneBothPolygonsStamped;
                case ROSAreaType.Room: return areaListData.RoomPolygonsStamped;
                case ROSAreaType.VirtualWall: return areaListData.VirtualWallPolygonsStamped;
                case ROSAreaType.CleanSpot: return areaListData.CleanSpotPolygonsStamped;
                default: return null;
            }
        }
    }
}
