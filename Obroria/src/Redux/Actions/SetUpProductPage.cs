/*
 * Two actions with no payload: get product details, or skip pairing.
 */
namespace Obroria.Redux.Actions.SetUpProductPage
{
    public class GetProductDetails : ReduxAction
    {
    }

    public class SkipPairingSelected : ReduxAction
    {
    }
}
