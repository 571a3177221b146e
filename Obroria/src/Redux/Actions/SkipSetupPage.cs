/*
 * Three choices from the skip setup page, none with a payload: connect a product, register one, or
 * confirm skipping.
 */
namespace Obroria.Redux.Actions.SkipSetupPage
{
    public class ConnectAProductSelected : ReduxAction
    {
    }

    public class RegisterAProductSelected : ReduxAction
    {
    }

    public class YesImSureSelected : ReduxAction
    {
    }
}
