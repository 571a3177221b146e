
namespace Obroria.Redux.Actions.Auth
{
    public class AccessTokenRefreshFailed : ReduxAction
    {
    }

    public class CreatedAccount : ReduxAction
    {
        public CreatedAccount(bool isNewAccount = false, string firstName = null)
        {
            IsNewAccount = isNewAccount;
            FirstName = firstName;
        }

        public bool IsNewAccount { get; }

        public string FirstName { get; }
    }

    public class LogInFailed : ReduxAction
    {
    }

    public class LogOutRequested : ReduxAction
    {
    }

    public class LoggedOut : ReduxAction
    {
    }
}
