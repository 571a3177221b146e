/*
 * Pairing help modal actions: showing it for a model type, and dismissing it with no payload.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.TurnOnRobotWifiInstructionPage
{
    public class DismissPairingHelpModal : ReduxAction
    {
    }

    public class ShowPairingHelpModal : ReduxAction
    {
        public ShowPairingHelpModal(ModelType modelType)
        {
            ModelType = modelType;
        }

        public ModelType ModelType { get; }
    }
}
