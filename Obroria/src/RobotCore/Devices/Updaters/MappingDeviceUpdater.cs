using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Obroria.Mqtt;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Mapping;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Models.Shadows;
using Obroria.RobotCore.Mqtt;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Utils;
using Obroria.Utils.Mapping;
using StructuredLogging;

namespace Obroria.RobotCore.Devices.Updaters
{
    /// <summary>
    /// Sends a mapping robot its map requests and area changes over MQTT: map controls on
    /// {stage}/{thing}/mapcontrol, clean commands on {stage}/{thing}/cmd/req. Areas travel as a
    /// PolygonArray in the map message layout, base64 encoded.
    /// </summary>
    public class MappingDeviceUpdater : DeviceUpdater, IMappingDeviceUpdater
    {
        private const string CommandSource = "app";

        private readonly IMqttService _mqttService;
        private readonly IMappingService _mappingService;
        private readonly IAppConfiguration _appConfiguration;

        public MappingDeviceUpdater(IObroriaApi obroriaApi, IThingsService thingsService, IMapper mapper, IMqttService mqttService, IMappingService mappingService, IAppConfiguration appConfiguration)
            : base(obroriaApi, thingsService, mapper)
        {
            _mqttService = mqttService;
            _mappingService = mappingService;
            _appConfiguration = appConfiguration;
        }

        /// <summary>
        /// The map page asks from its timers, which go on while the app is in the background with MQTT
        /// closed: a request that cannot be sent is dropped (the page asks again as it refreshes).
        /// </summary>
        public Task UpdateMapControl(string thingName, string mapId, int commandId, MapDataCommand[] commandList, TimeSpan? updateRate = default,
            int? poseFrom = default, int? poseTo = default)
        {
            return PublishMapControl(thingName, new RobotMapControl
            {
                Id = commandId,
                MapId = MapNumber(mapId),
                Cmd = commandList,
                UpdRate = updateRate.HasValue ? (int?)updateRate.Value.TotalSeconds : null,
                PathRange = poseFrom.HasValue && poseTo.HasValue ? new[] { poseFrom.Value, poseTo.Value } : null,
                CommandSource = CommandSource
            }).ContinueWith(task =>
            {
                if (task.IsFaulted)
                    StructuredLogger.Warn($"Map request {commandId} for {thingName} not sent: {task.Exception.GetBaseException().Message}");
            });
        }

        /// <summary>
        /// Starts a clean of the selected areas; a temporary area (one drawn for this clean only)
        /// makes it a temporary zone clean.
        /// </summary>
        public Task UpdateTargetedCleaningZone(string thingName, MapAreaListData areaListData, string mapId, int commandId, bool isTemporaryAreaSelected, List<PolygonStamped> selectedAreas = null)
        {
            var areas = selectedAreas ?? new List<PolygonStamped>();
            var command = new RobotMapCommand
            {
                Id = commandId,
                MapId = MapNumber(mapId),
                AreaId = areas.Count == 1 ? MappingUtils.GetAreaId(areas[0].Header?.Frame_id) : (int?)null,
                Cmd = isTemporaryAreaSelected ? MapCommand.TempZoneClean : MapCommand.AreaClean,
                Data = EncodeAreas(areaListData, areas)
            };
            return Publish(MqttHelpers.MqttCommandTopic(thingName, _appConfiguration.GetApiStage()), command);
        }

        /// <summary>
        /// Sends every area of the list, to be stored by the robot.
        /// </summary>
        public Task CreateAreas(string thingName, string mapId, MapAreaListData areaListData)
        {
            var areas = Enum.GetValues(typeof(MappingTranslator.ROSAreaType)).Cast<MappingTranslator.ROSAreaType>()
                .Select(type => MappingTranslator.AreaList(areaListData, type))
                .Where(list => list != null)
                .SelectMany(list => list)
                .ToList();
            return PublishMapControl(thingName, new RobotMapControl
            {
                Id = new Random().Next(),
                MapId = MapNumber(mapId),
                Cmd = new[] { MapDataCommand.CreateArea },
                Data = EncodeAreas(areaListData, areas),
                CommandSource = CommandSource
            });
        }

        /// <summary>
        /// A delete without an area id removes every area of the map.
        /// </summary>
        public Task DeleteAllAreas(string thingName, string mapId)
        {
            return PublishMapControl(thingName, new RobotMapControl
            {
                Id = new Random().Next(),
                MapId = MapNumber(mapId),
                Cmd = new[] { MapDataCommand.DeleteArea },
                CommandSource = CommandSource
            });
        }

        private Task PublishMapControl(string thingName, RobotMapControl mapControl)
            => Publish($"{_appConfiguration.GetApiStage()}/{thingName}/mapcontrol", mapControl);

        private async Task Publish(string topic, object payload)
        {
            if (!await _mqttService.PublishToTopic(topic, payload))
                throw new DeviceUpdateFailedException();
        }

        private string EncodeAreas(MapAreaListData areaListData, List<PolygonStamped> areas)
        {
            var polygonArray = new PolygonArray
            {
                Header = areaListData?.RosHeader ?? new Header { Frame_id = string.Empty },
                Polygons = areas,
                Labels = areas.Select(area => (uint)Math.Max(0, MappingUtils.GetAreaType(area.Header?.Frame_id))).ToList()
            };
            var header = new MapObroriaHeader { CurrentPacket = 1, NumberOfPackets = 1, IsCompressed = areaListData?.ObroriaHeader?.IsCompressed ?? true, DecodeFunction = MappingUtils.PolygonArrayDecode };
            return Convert.ToBase64String(MappingUtils.Encode(_mappingService.Serializer, polygonArray, header));
        }

        private static int MapNumber(string mapId) => int.TryParse(mapId, out var number) ? number : 0;
    }
}
