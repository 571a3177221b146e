/*
 * Support selection actions. ContactUsSelected has the same name as the class in
 * SupportProductSelectedPage, so the namespace decides which one is meant. ProductSelectedFromList
 * carries a page name together with a model type and model number.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.SupportProductSelectionPage
{
    public class ContactUsSelected : ReduxAction
    {
    }

    public class ProductSelectedFromList : ReduxAction
    {
        public ProductSelectedFromList(string pageName, ModelType modelType, string modelNumber)
        {
            PageName = pageName;
            ModelType = modelType;
            ModelNumber = modelNumber;
        }

        public string PageName { get; }

        public ModelType ModelType { get; }

        public string ModelNumber { get; }
    }
}
