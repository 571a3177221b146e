/*
 * One action that opens the turn-on product page for the model type the user selected.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.TurnOnProductPage
{
    public class ShowTurnOnProductPage : ReduxAction
    {
        public ShowTurnOnProductPage(ModelType selectedModelType)
        {
            SelectedModelType = selectedModelType;
        }

        public ModelType SelectedModelType { get; }
    }
}
