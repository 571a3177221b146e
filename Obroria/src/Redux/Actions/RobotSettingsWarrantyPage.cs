/*
 * Actions from the robot settings and warranty page. Most are selections that name the thing they
 * apply to: factory reset, firmware, language, removal, warranty and Wi-Fi. Help and support take
 * a model type and model number instead. Registration info is requested with a model type, model
 * number and serial number, and comes back wrapped in a ProductRegistrationInfo. Show and hide
 * pairs toggle the success modal and the unable-to-retrieve-content view.
 */
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.RobotSettingsWarrantyPage
{
    public class CloseSuccessModal : ReduxAction
    {
    }

    public class FactoryResetSelected : ReduxAction
    {
        public FactoryResetSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class FirmwareSelected : ReduxAction
    {
        public FirmwareSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class HelpAndSupportSelected : ReduxAction
    {
        public HelpAndSupportSelected(ModelType modelType, string modelNumber)
        {
            ModelType = modelType;
            ModelNumber = modelNumber;
        }

        public ModelType ModelType { get; }

        public string ModelNumber { get; }
    }

    public class HideUnableToRetrieveContentView : ReduxAction
    {
    }

    public class ProductRegistrationInfoRetrieved : ReduxAction
    {
        /// <summary>
        /// Holds the retrieved info object by reference, exactly as passed; a null value is not
        /// rejected.
        /// </summary>
        public ProductRegistrationInfoRetrieved(ProductRegistrationInfo productRegistrationInfo)
        {
            ProductRegistrationInfo = productRegistrationInfo;
        }

        public ProductRegistrationInfo ProductRegistrationInfo { get; }
    }

    public class RemoveRobotSelected : ReduxAction
    {
        public RemoveRobotSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    /// <summary>
    /// Unlike the other selections on this page, it carries no thing name or any other value.
    /// </summary>
    public class ReplenishmentManagementSelected : ReduxAction
    {
    }

    public class RetrieveProductRegistrationInfo : ReduxAction
    {
        /// <summary>
        /// The model type travels with the model and serial numbers, the same pairing
        /// HelpAndSupportSelected uses for model type and model number.
        /// </summary>
        public RetrieveProductRegistrationInfo(ModelType modelType, string modelNumber, string serialNumber)
        {
            ModelType = modelType;
            ModelNumber = modelNumber;
            SerialNumber = serialNumber;
        }

        public ModelType ModelType { get; }

        public string ModelNumber { get; }

        public string SerialNumber { get; }
    }

    public class RobotLanguageSelected : ReduxAction
    {
        public RobotLanguageSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class ShowSuccessModal : ReduxAction
    {
    }

    public class ShowUnableToRetrieveContentView : ReduxAction
    {
    }

    public class WarrantySelected : ReduxAction
    {
        public WarrantySelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class WiFiSettingsSelected : ReduxAction
    {
        public WiFiSettingsSelected(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }
}
