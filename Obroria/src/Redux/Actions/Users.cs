/*
 * Account actions: changing a password, creating an account, the forgotten password flow, and the
 * success signals that follow. CreateAccountRequested is the only action here that derives a
 * value: terms agreement, worked out from the accepted terms id.
 */
namespace Obroria.Redux.Actions.Users
{
    public class ChangePassword : ReduxAction
    {
        public ChangePassword(string currentPassword, string newPassword)
        {
            // Both passwords are held as plain strings, exactly as passed.
            CurrentPassword = currentPassword;
            NewPassword = newPassword;
        }

        public string CurrentPassword { get; }

        public string NewPassword { get; }
    }

    public class ChangePasswordSuccess : ReduxAction
    {
    }

    public class CloseForgotPasswordModal : ReduxAction
    {
    }

    public class CreateAccountRequested : ReduxAction
    {
        public CreateAccountRequested(string firstName, string lastName, string email, string password, bool newsLetterOptIn, string countryCode, string acceptedTermsId)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Password = password;
            NewsLetterOptIn = newsLetterOptIn;
            CountryCode = countryCode;
            AcceptedTermsId = acceptedTermsId;
            // True exactly when acceptedTermsId is neither null nor empty. Null or "" gives false,
            // while a single space gives true, because whitespace alone is not checked.
            UserAgreesToTerms = !string.IsNullOrEmpty(acceptedTermsId);
        }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }

        public string Password { get; }

        public bool NewsLetterOptIn { get; }

        public string CountryCode { get; }

        public string AcceptedTermsId { get; }

        public bool UserAgreesToTerms { get; }
    }

    public class ForgotPassword : ReduxAction
    {
    }

    public class SendPasswordResetLink : ReduxAction
    {
        public SendPasswordResetLink(string email)
        {
            Email = email;
        }

        public string Email { get; }
    }

    public class SendPasswordResetSuccess : ReduxAction
    {
    }
}
