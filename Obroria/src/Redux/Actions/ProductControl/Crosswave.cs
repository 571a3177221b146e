/*
 * Actions for the Crosswave maintenance, floor types and clean cycle screens. Open actions carry
 * what the target screen needs, from a single thing name or model number up to a maintenance type
 * with a model type and a device. Close and reset actions carry nothing. Every payload is fixed at
 * construction.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.Ui.Models;

namespace Obroria.Redux.Actions.ProductControl.Crosswave
{
    public class CloseMaintenanceTypeInformation : ReduxAction
    {
    }

    public class ResetCrosswaveFloorTypesPreferences : ReduxAction
    {
    }

    public class ShowCleanCycle : ReduxAction
    {
        public ShowCleanCycle(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class ShowCrosswaveMaintenanceModal : ReduxAction
    {
    }

    public class ShowFloorTypes : ReduxAction
    {
        public ShowFloorTypes(string modelNumber)
        {
            ModelNumber = modelNumber;
        }

        public string ModelNumber { get; }
    }

    public class ShowMaintenanceInformation : ReduxAction
    {
        public ShowMaintenanceInformation(ModelType modelType, CrosswaveMaintenanceType maintenanceType, string thingName)
        {
            ModelType = modelType;
            MaintenanceType = maintenanceType;
            ThingName = thingName;
        }

        public ModelType ModelType { get; }

        public CrosswaveMaintenanceType MaintenanceType { get; }

        public string ThingName { get; }
    }

    public class ShowMaintenanceTypeInformation : ReduxAction
    {
        /// <summary>
        /// This holds the same two values as ShowMaintenanceInformation without the thing name, but
        /// its parameters come in the opposite order. Positional calls must follow each
        /// constructor's own order.
        /// </summary>
        public ShowMaintenanceTypeInformation(CrosswaveMaintenanceType maintenanceType, ModelType modelType)
        {
            MaintenanceType = maintenanceType;
            ModelType = modelType;
        }

        public CrosswaveMaintenanceType MaintenanceType { get; }

        public ModelType ModelType { get; }
    }

    /// <summary>
    /// Shares its name with ShowResetModal in ProductControl.Robot, so code that imports both
    /// namespaces must qualify it. This one carries a whole ConnectedDevice rather than a thing
    /// name.
    /// </summary>
    public class ShowResetModal : ReduxAction
    {
        public ShowResetModal(CrosswaveMaintenanceType maintenanceType, ConnectedDevice currentDevice)
        {
            MaintenanceType = maintenanceType;
            CurrentDevice = currentDevice;
        }

        public CrosswaveMaintenanceType MaintenanceType { get; }

        public ConnectedDevice CurrentDevice { get; }
    }
}
