/*
 * Stores tokens and user identity; the Get methods return Option values so a missing value is
 * explicit, and WhenCredentialsUpdated lets subscribers react to changes.
 */
using System;
using Obroria.Redux;

namespace Obroria.RobotCore.Auth
{
    public interface ICredentialsService
    {
        /// <summary>
        /// SaveCredentials and UpdateTokens take the same four values, including the expiry.
        /// </summary>
        void SaveCredentials(string accessToken, string refreshToken, string identityToken, DateTime expiresAt);
        void DeleteCredentials();
        bool DoCredentialsExist();
        void UpdateTokens(string accessToken, string refreshToken, string identityToken, DateTime expiresAt);
        Option<AuthInfo> GetAuthInfo();
        Option<string> GetEmail();
        Option<string> GetUserId();
        void SaveUserId(string userId);
        IObservable<object> WhenCredentialsUpdated { get; }
    }
}
