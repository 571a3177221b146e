/*
 * Extends IDeviceUpdater with map operations: sending map data commands, targeting cleaning zones,
 * and creating or deleting areas on a given map.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;

namespace Obroria.RobotCore.Devices.Updaters
{
    public interface IMappingDeviceUpdater : IDeviceUpdater
    {
        /// <summary>
        /// updateRate, poseFrom and poseTo are optional nullable values that default to null.
        /// </summary>
        Task UpdateMapControl(string thingName, string mapId, int commandId, MapDataCommand[] commandList, TimeSpan? updateRate = default,
            int? poseFrom = default, int? poseTo = default);

        Task UpdateTargetedCleaningZone(string thingName, MapAreaListData areaListData, string mapId, int commandId, bool isTemporaryAreaSelected, List<PolygonStamped> selectedAreas = null);

        Task CreateAreas(string thingName, string mapId, MapAreaListData areaListData);

        Task DeleteAllAreas(string thingName, string mapId);
    }
}
