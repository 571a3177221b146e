/*
 * Menu navigation actions. The account, home and support entries carry no data. OpenProductControl
 * carries the thing name, display name, model type, base model number and product family of the
 * chosen durable. The single-model support entry carries a model type and model number. Every
 * payload is fixed at construction through get-only properties.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.Menu
{
    public class OpenAccountPage : ReduxAction
    {
    }

    public class OpenHomePage : ReduxAction
    {
    }

    public class OpenProductControl : ReduxAction
    {
        /// <summary>
        /// The five values are stored exactly as passed; the constructor performs no null or empty
        /// checks on the strings.
        /// </summary>
        public OpenProductControl(string durableThingName, string durableName, ModelType modelType, string baseModelNumber, ProductFamily productFamily)
        {
            DurableThingName = durableThingName;
            DurableName = durableName;
            ModelType = modelType;
            BaseModelNumber = baseModelNumber;
            ProductFamily = productFamily;
        }

        public string DurableThingName { get; }

        public string DurableName { get; }

        public ModelType ModelType { get; }

        public string BaseModelNumber { get; }

        public ProductFamily ProductFamily { get; }
    }

    public class OpenSupportPage : ReduxAction
    {
    }

    public class OpenSupportPageWithSingleModel : ReduxAction
    {
        public OpenSupportPageWithSingleModel(ModelType modelType, string modelNumber)
        {
            ModelType = modelType;
            ModelNumber = modelNumber;
        }

        public ModelType ModelType { get; }

        public string ModelNumber { get; }
    }
}
