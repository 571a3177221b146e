/*
 * Data kept by the fake cloud: a user with credentials, the serials of their devices, optional
 * login tokens and the current MQTT password, and the token set issued at login.
 */
using System;
using System.Collections.Generic;
using Obroria.Models;
using Obroria.Redux;
using NLog;

namespace Obroria.Fake
{
    /// <summary>
    /// Email and Password are fixed at construction. ObroriaCloud replaces Auth at each login and
    /// MqttConnectionPassword at each MQTT URL request.
    /// </summary>
    public class ObroriaCloudUser : Record
    {
        public List<string> DeviceSerialNumbers { get; set; } = new List<string>();
        public string Email { get; }
        public string Password { get; }
        public Option<ObroriaCloudAuth> Auth { get; set; }
        public string MqttConnectionPassword { get; set; }

        public ObroriaCloudUser(string email, string password, Option<ObroriaCloudAuth> auth)
        {
            Email = email;
            Password = password;
            Auth = auth;
        }
    }

    public class ObroriaCloudAuth : Record
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpiresAt { get; set; }
        public string IdToken { get; set; }

        public ObroriaCloudAuth(string accessToken, string refreshToken, string idToken, DateTime expiresAt)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresAt = expiresAt;
            IdToken = idToken;
        }
    }
}
