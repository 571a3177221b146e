using System.Linq;
using Obroria.Mqtt.Models;
using Obroria.RobotCore.Event;
using Obroria.RobotCore.Event.BeksAppState;
using Obroria.RobotCore.Event.State;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.BeksModels;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Models.Shadows.X8;
using Obroria.RobotCore.Models.SmartHome;
using Obroria.RobotCore.Models.Tasks;
using Obroria.RobotCore.Models.Tasks.CleanTasks.X7.DataBlocks;
using Obroria.RobotCore.Models.Tasks.CleanTasks.X8.DataBlocks;
using Obroria.RobotCore.Models.Tasks.NavigationTasks.X7.DataBlocks;
using Obroria.RobotCore.Models.Tasks.NavigationTasks.X8.DataBlocks;
using Obroria.RobotCore.Models.Tasks.X7;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Mqtt.Translators.BeksTranslators;
using Obroria.RobotCore.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obroria.Redux;
using Obroria.RobotCore.Mqtt.State;

namespace Obroria.RobotCore.Mqtt.Translators.MappingTranslators
{
    /// <summary>
    /// Mapping message means the message comes from the Mapping topic.
    /// </summary>
    public class MappingMessage : IMessage
    {
        //What topic we got the message on.
        /// <summary>
        /// The type of topic where the message originated
        /// </summary>
        public enum Topic
        {
            /// <summary>
            /// Unknown is the first member, so it has the value zero and is what an unassigned
            /// MessageTopic holds.
            /// </summary>
            Unknown,
            MapUpdate,
            DockLocation,
            RobotLocation,
            CleaningPath,
            /// <summary>
            /// Clean areas and keepouts each come in dry, wet and both variants. Inserting or
            /// reordering members changes the integer values of every member after them.
            /// </summary>
            CleanAreaDry,
            CleanAreaWet,
            CleanAreaBoth,
            KeepoutDry,
            KeepoutWet,
            KeepoutBoth,
            /// <summary>
            /// Room, VirtualWall and CleanSpot have no dry or wet variant.
            /// </summary>
            Room,
            VirtualWall,
            CleanSpot,
        }

        /// <summary>
        /// The thing the message originated from.
        /// </summary>
        public string ThingId;
        /// <summary>
        /// The type of topic where the message originated
        /// </summary>
        public Topic MessageTopic;
        /// <summary>
        /// The unique id of the map
        /// </summary>
        public string MapId;
        /// <summary>
        /// The update data for a map
        /// </summary>
        public MapUpdateData MapUpdateData;
        /// <summary>
        /// The data for the dock location
        /// </summary>
        public MapLocationData DockLocationData;
        /// <summary>
        /// The data for the robot location
        /// </summary>
        public MapLocationData RobotLocationData;
        /// <summary>
        /// The data for the cleaning path
        /// </summary>
        public MapCleaningPathData CleaningPathData;
        /// <summary>
        /// The data for an area of the map (room, keepout, etc.)
        /// </summary>
        public MapAreaListData AreaListData;

        /// <summary>
        /// What this message is.
        /// </summary>
        public DeviceMessageType MessageType => DeviceMessageType.MappingMessage;

    }
}
