/*
 * Three choices on the welcome page, none with a payload: Auth0 sign in, sign in, or sign up.
 */
namespace Obroria.Redux.Actions.WelcomePage
{
    public class Auth0SignInSelected : ReduxAction
    {
    }

    public class SignInSelected : ReduxAction
    {
    }

    public class SignUpSelected : ReduxAction
    {
    }
}
