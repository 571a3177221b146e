/*
 * Actions for the robot map screens: opening and closing the edit and targeted clean pages, and
 * closing a history detail page. Two further actions signal that a maintenance reset and a
 * statistics reset succeeded. Both open actions share one shape: map update data, dock location,
 * robot location, area list and map id. Code that builds one can build the other from the same
 * values.
 */
using Obroria.RobotCore.Models.Mapping;

namespace Obroria.Redux.Actions.ProductControl.Mapping
{
    public class CloseEditPage : ReduxAction
    {
        /// <summary>
        /// MessageData is typed object, so any value or null can be passed, and a receiver must
        /// cast it to whatever type it expects.
        /// </summary>
        public CloseEditPage(object messageData)
        {
            MessageData = messageData;
        }

        public object MessageData { get; }
    }

    public class CloseHistoryDetailPage : ReduxAction
    {
    }

    public class CloseTargetedCleanPage : ReduxAction
    {
    }

    public class OpenEditPage : ReduxAction
    {
        public OpenEditPage(MapUpdateData mapUpdateData, MapLocationData dockLocationData, MapLocationData robotLocationData, MapAreaListData areaListData, string mapId)
        {
            MapUpdateData = mapUpdateData;
            DockLocationData = dockLocationData;
            RobotLocationData = robotLocationData;
            AreaListData = areaListData;
            MapId = mapId;
        }

        public MapUpdateData MapUpdateData { get; }

        public MapLocationData DockLocationData { get; }

        public MapLocationData RobotLocationData { get; }

        public MapAreaListData AreaListData { get; }

        public string MapId { get; }
    }

    public class OpenTargetedCleanPage : ReduxAction
    {
        /// <summary>
        /// Same fields in the same order as OpenEditPage; only the action type tells the two apart.
        /// </summary>
        public OpenTargetedCleanPage(MapUpdateData mapUpdateData, MapLocationData dockLocationData, MapLocationData robotLocationData, MapAreaListData areaListData, string mapId)
        {
            MapUpdateData = mapUpdateData;
            DockLocationData = dockLocationData;
            RobotLocationData = robotLocationData;
            AreaListData = areaListData;
            MapId = mapId;
        }

        public MapUpdateData MapUpdateData { get; }

        public MapLocationData DockLocationData { get; }

        public MapLocationData RobotLocationData { get; }

        public MapAreaListData AreaListData { get; }

        public string MapId { get; }
    }

    public class ResetMaintenanceSucceeded : ReduxAction
    {
    }

    public class ResetStatisticsSucceeded : ReduxAction
    {
    }
}
