/*
 * Opens the product details page for a model type and records whether manual entry started the
 * flow.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.FindProductDetailsSelectionPage
{
    public class ShowFindProductDetailsPage : ReduxAction
    {
        public ShowFindProductDetailsPage(ModelType modelType, bool isInitializedFromManualEntry)
        {
            ModelType = modelType;
            IsInitializedFromManualEntry = isInitializedFromManualEntry;
        }

        public ModelType ModelType { get; }

        public bool IsInitializedFromManualEntry { get; }
    }
}
