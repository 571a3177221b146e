/*
 * Actions with no data for the result of app start-up authentication.
 */
namespace Obroria.Redux.Actions.Initialization
{
    public class InitializationAuthenticationRequired : ReduxAction
    {
    }

    public class InitializationPendingTermsAndConditionAcceptance : ReduxAction
    {
    }

    public class LoginSuccess : ReduxAction
    {
    }
}
