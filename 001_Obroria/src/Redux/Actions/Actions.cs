using Obroria.Models;

namespace Obroria.Redux.Actions
{
    public class CloseModalSelected : ReduxAction
    {
    }

    public class ConnectivityChanged : ReduxAction
    {
        public ConnectivityChanged(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }
    }

    public class OpenHistoryDetailPage : ReduxAction
    {
    }

    public class ShowSelectedFloorType : ReduxAction
    {
        public ShowSelectedFloorType(FloorType floorType)
        {
            FloorType = floorType;
        }

        public FloorType FloorType { get; }
    }
}
