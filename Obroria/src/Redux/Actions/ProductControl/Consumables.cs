/*
 * Holds one action with no payload, which closes the consumable information modal.
 */
namespace Obroria.Redux.Actions.ProductControl.Consumables
{
    public class CloseConsumableInformationModal : ReduxAction
    {
    }
}
