/*
 * Wire shape of the contact profile. Json.NET reads and writes each property under the name in its
 * JsonProperty attribute, so renaming a C# property leaves the JSON unchanged, while editing an
 * attribute string changes what is sent and what is matched. The two address classes hold the same
 * six fields but are separate types.
 */
using System;
using Newtonsoft.Json;

namespace Obroria.Ui.Account
{
    /// <summary>
    /// The contact profile as the cloud sends and takes it (users/self/contact-profile).
    /// </summary>
    public class ContactProfileRaw
    {
        [JsonProperty("firstname")]
        public string FirstName { get; set; }

        [JsonProperty("lastname")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Stays null when the JSON has no billToAddress object, and likewise for shipToAddress.
        /// </summary>
        [JsonProperty("billToAddress")]
        public BillToAddressRaw BillToAddress { get; set; }

        [JsonProperty("shipToAddress")]
        public ShipToAddressRaw ShipToAddress { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Kept as free text here; StringToGenderEnumConverter in Ui.Models turns such text into
        /// the Gender enum.
        /// </summary>
        [JsonProperty("gender")]
        public string Gender { get; set; }

        /// <summary>
        /// Nullable, so a missing or null birthDate reads as null rather than DateTime.MinValue.
        /// </summary>
        [JsonProperty("birthDate")]
        public DateTime? BirthDate { get; set; }
    }

    /// <summary>
    /// Matches ShipToAddressRaw field for field, but as a separate type a change to one does not
    /// reach the other.
    /// </summary>
    public class BillToAddressRaw
    {
        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("stateCode")]
        public string StateCode { get; set; }
    }

    public class ShipToAddressRaw
    {
        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("stateCode")]
        public string StateCode { get; set; }
    }
}
