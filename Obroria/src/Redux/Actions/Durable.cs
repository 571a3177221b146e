/*
 * Carries the thing name and model type of the product whose stop button was pressed.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.Durable
{
    public class StopButtonRequest : ReduxAction
    {
        public StopButtonRequest(string thingName, ModelType modelType)
        {
            ThingName = thingName;
            ModelType = modelType;
        }

        public string ThingName { get; }

        public ModelType ModelType { get; }
    }
}
