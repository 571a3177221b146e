/*
 * Holds one set of access, refresh and identity tokens, their expiry time and a user id; every
 * property is fixed at construction except UserId, which callers set once the user id is known.
 */
using System;
using Obroria.Models;

namespace Obroria.RobotCore.Auth
{
    public class AuthInfo : Record
    {
        public string AccessToken { get; }
        public string RefreshToken { get; }
        public string IdentityToken { get; }
        public DateTime ExpiresAt { get; }
        public string UserId { get; set; }

        /// <summary>
        /// Leaves every string property null and ExpiresAt at the default DateTime.
        /// </summary>
        public AuthInfo() { }

        public AuthInfo(string accessToken, string refreshToken, string identityToken, DateTime expiresAt, string userId)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            IdentityToken = identityToken;
            ExpiresAt = expiresAt;
            UserId = userId;
        }
    }
}
