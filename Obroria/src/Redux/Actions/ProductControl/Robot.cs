/*
 * Robot consumable actions. One opens information for a usage key of a given model type. The other
 * opens a reset modal for a single consumable on a named thing.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models.Things;

namespace Obroria.Redux.Actions.ProductControl.Robot
{
    public class ShowConsumableInformationModal : ReduxAction
    {
        public ShowConsumableInformationModal(ModelType modelType, string usageKey)
        {
            ModelType = modelType;
            UsageKey = usageKey;
        }

        public ModelType ModelType { get; }

        public string UsageKey { get; }
    }

    public class ShowResetModal : ReduxAction
    {
        /// <summary>
        /// IsUsageLiquid is a separate flag supplied by the caller next to the consumable. The
        /// class name clashes with Crosswave.ShowResetModal.
        /// </summary>
        public ShowResetModal(string thingName, ModelType modelType, UsageConsumableItem consumable, bool isUsageLiquid)
        {
            ThingName = thingName;
            ModelType = modelType;
            Consumable = consumable;
            IsUsageLiquid = isUsageLiquid;
        }

        public string ThingName { get; }

        public ModelType ModelType { get; }

        public UsageConsumableItem Consumable { get; }

        public bool IsUsageLiquid { get; }
    }
}
