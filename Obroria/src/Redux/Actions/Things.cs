/*
 * One action with no payload, signalling that a firmware update was canceled.
 */
namespace Obroria.Redux.Actions.Things
{
    public class UpdateFirmwareCanceled : ReduxAction
    {
    }
}
