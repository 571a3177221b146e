/*
 * Two choices from the register product page, neither with a payload: add another product, or
 * finish.
 */
namespace Obroria.Redux.Actions.RegisterProductPage
{
    public class AddAnotherProductSelected : ReduxAction
    {
    }

    public class DoneSelected : ReduxAction
    {
    }
}
