/*
 * Gathers the fields sent to create an account: first and last name, the email under the username
 * key, a password, the newsletter and terms choices, the accepted terms id and a country.
 */
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class CreateAccountPayload : Record
    {
        [JsonProperty("firstname")]
        public string FirstName { get; set; }

        [JsonProperty("lastname")]
        public string LastName { get; set; }

        [JsonProperty("username")] // email
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("newsletterOptIn")]
        public bool NewsLetterOptIn { get; set; }

        [JsonProperty("userAgreesToTerms")]
        public bool UserAgreesToTerms { get; set; }

        /// <summary>
        /// Sent alongside UserAgreesToTerms; the two are separate fields and nothing here ties them
        /// together.
        /// </summary>
        [JsonProperty("acceptedTermsId")]
        public string AcceptedTermsId { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }
    }
}
