/*
 * Login response models. LogInResult holds the issued tokens, their lifetime, a code and a
 * structured error, and Message is the error object nested under "message".
 */
using Obroria.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class LogInResult: Record
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = "identity_token")]
        public string IdentityToken { get; set; }

        /// <summary>
        /// Lifetime as a count from "expires_in"; nothing in this class turns it into
        /// ExpiresAtDateTime, which stays DateTime.MinValue unless a caller sets it.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "code")]
        public int Code { get; set; }

        /// <summary>
        /// Unlike the token response, "message" here is an object with a name, status code, text
        /// and error list, not a plain string.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public Message ErrorMessage { get; set; }

        /// <summary>
        /// we don't need this to be passed on from the API we can derive from expiresIn
        /// </summary>
        public DateTime ExpiresAtDateTime { get; set; }
    }

    public class Message : Record
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "statusCode")]
        public int StatusCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string MessageText { get; set; }

        /// <summary>
        /// Null when the payload omits "error"; an empty JSON array yields an empty list.
        /// </summary>
        [JsonProperty(PropertyName = "error")]
        public List<string> Error { get; set; }
    }
}
