/*
 * Authentication outcomes and requests; only CreatedAccount carries data.
 */
namespace Obroria.Redux.Actions.Auth
{
    public class AccessTokenRefreshFailed : ReduxAction
    {
    }

    public class CreatedAccount : ReduxAction
    {
        /// <summary>
        /// Both arguments are optional and default to false and null.
        /// </summary>
        public CreatedAccount(bool hasAcceptedTerms = false, string firstName = null)
        {
            HasAcceptedTerms = hasAcceptedTerms;
            FirstName = firstName;
        }

        public bool HasAcceptedTerms { get; }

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
