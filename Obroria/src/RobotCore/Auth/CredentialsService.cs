/*
 * Keeps the signed-in user's tokens, their expiry and the user id in secure storage under fixed
 * keys. It raises credentialsUpdated whenever tokens are saved or deleted, and
 * WhenCredentialsUpdated exposes that event as an observable. GetAuthInfo returns None if any
 * retrieval or parse throws. The id and email getters fall back to an empty string when the key is
 * absent or retrieval throws.
 */
using System;
using System.Reactive.Linq;
using Obroria.Persistence;
using Obroria.Redux;
using Obroria.Utils;
using World = StructuredLogging.StructuredLogger;

namespace Obroria.RobotCore.Auth
{
    public class CredentialsService : ICredentialsService
    {
        /// <summary>
        /// Storage keys; DeleteCredentials removes all of them except EmailKey, and nothing here
        /// writes EmailKey.
        /// </summary>
        private const string UserIdKey = "account.userId";
        private const string AccessKey = "account.access.token";
        private const string RefreshKey = "account.refresh.token";
        private const string IdentityKey = "account.identity.token";
        private const string ExpiresKey = "account.expires";
        private const string EmailKey = "account.email";

        private readonly ISecureStorage _secureStorage;

        public event EventHandler credentialsUpdated;

        /// <summary>
        /// Each subscription attaches its own handler to credentialsUpdated and detaches it when
        /// disposed.
        /// </summary>
        public IObservable<object> WhenCredentialsUpdated =>
            Observable.FromEventPattern(h => credentialsUpdated += h, h => credentialsUpdated -= h);

        public CredentialsService(ISecureStorage secureStorage)
        {
            _secureStorage = secureStorage;
        }

        public void SaveCredentials(string accessToken, string refreshToken, string identityToken, DateTime expiresAt)
        {
            _secureStorage.Store(AccessKey, accessToken);
            _secureStorage.Store(RefreshKey, refreshToken);
            // The identity token is written only when non-empty, so an identity token from an
            // earlier save stays in storage when a later save has none.
            if (!string.IsNullOrEmpty(identityToken))
            {
                _secureStorage.Store(IdentityKey, identityToken ?? " ");
            }
            // The expiry is stored as text through DateUtils.Serialize, and GetAuthInfo reads it
            // back with DateUtils.ParseUtc.
            _secureStorage.Store(ExpiresKey, DateUtils.Serialize(expiresAt));
            // Raised only after all writes have finished, so listeners see the full new set.
            credentialsUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void DeleteCredentials()
        {
            // If any delete throws, the later deletes and the event are skipped, and the error is
            // only logged.
            try
            {
                _secureStorage.Delete(AccessKey);
                _secureStorage.Delete(IdentityKey);
                _secureStorage.Delete(ExpiresKey);
                _secureStorage.Delete(RefreshKey);
                _secureStorage.Delete(UserIdKey);

                credentialsUpdated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                World.Debug($"Error deleting credentials: {e}");
            }
        }

        public bool DoCredentialsExist()
        {
            // Only the access token key is checked, so a set stored without the other keys still
            // counts as existing.
            return _secureStorage.Contains(AccessKey);
        }

        public Option<AuthInfo> GetAuthInfo()
        {
            try
            {
                string accessToken = _secureStorage.Retrieve(AccessKey);
                string refreshToken = _secureStorage.Retrieve(RefreshKey);
                var identityToken = _secureStorage.Retrieve(IdentityKey);
                DateTime expiresAt = DateUtils.ParseUtc(_secureStorage.Retrieve(ExpiresKey));

                // UserId is left empty here; GetUserId reads the stored id.
                return new AuthInfo(accessToken, refreshToken, identityToken, expiresAt, string.Empty);
            }
            catch (Exception)
            {
                return Option<AuthInfo>.None;
            }
        }

        public void UpdateTokens(string accessToken, string refreshToken, string identityToken, DateTime expiresAt)
        {
            // Identical to SaveCredentials, including raising credentialsUpdated.
            SaveCredentials(accessToken, refreshToken, identityToken, expiresAt);
        }

        public void SaveUserId(string userId)
        {
            // Unlike token saves, this does not raise credentialsUpdated.
            _secureStorage.Store(UserIdKey, userId);
        }

        public Option<string> GetUserId()
        {
            var userId = string.Empty;
            if (_secureStorage.Contains(UserIdKey))
            {
                try
                {
                    userId = _secureStorage.Retrieve(UserIdKey);
                }
                catch (Exception ex)
                {
                    World.Fatal($"Error in {nameof(GetUserId)}: {ex}");
                }
            }

            return userId;
        }

        public Option<string> GetEmail()
        {
            var email = string.Empty;
            if (_secureStorage.Contains(EmailKey))
            {
                try
                {
                    email = _secureStorage.Retrieve(EmailKey);
                }
                catch (Exception ex)
                {
                    World.Fatal($"Error in {nameof(GetUserId)}: {ex}");
                }
            }

            return email;
        }
    }
}
