/*
 * Actions shared across pages, each carrying its data in get-only properties set by the
 * constructor.
 */
using Obroria.Models;

namespace Obroria.Redux.Actions
{
    /// <summary>
    /// Distinct from the classes of the same name in the other action namespaces; a type check
    /// matches only this one.
    /// </summary>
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
        public OpenHistoryDetailPage(Ui.Models.ProductHistoryDay day)
        {
            Day = day;
        }

        public Ui.Models.ProductHistoryDay Day { get; }
    }

    /// <summary>
    /// Pairs the chosen floor type with the model number it applies to.
    /// </summary>
    public class ShowSelectedFloorType : ReduxAction
    {
        public ShowSelectedFloorType(FloorType floorType, string modelNumber)
        {
            FloorType = floorType;
            ModelNumber = modelNumber;
        }

        public FloorType FloorType { get; }

        public string ModelNumber { get; }
    }
}
