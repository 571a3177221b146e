/*
 * App-side contact profile with its two address types, the Gender enum and an AutoMapper value
 * converter from gender text. The field names match the raw JSON types in Ui.Account, but these
 * classes carry no JSON attributes and hold Gender as an enum rather than as text.
 */
using System;
using AutoMapper;

namespace Obroria.Ui.Models
{
    public enum Gender
    {
        /// <summary>
        /// Unknown is value 0, the default, so an unset Gender reads as Unknown.
        /// </summary>
        Unknown,
        Female,
        Male
    }

    /// <summary>
    /// The signed-in user's contact details, as the app keeps them.
    /// </summary>
    public class ContactProfile
    {
        /// <summary>
        /// Set to the UTC time the object is created unless a setter overwrites it.
        /// </summary>
        public DateTimeOffset RetrievedAt { get; set; } = DateTimeOffset.UtcNow;

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public BillToAddress BillToAddress { get; set; }

        public ShipToAddress ShipToAddress { get; set; }

        public string PhoneNumber { get; set; }

        public Gender Gender { get; set; }

        public DateTime? BirthDate { get; set; }
    }

    /// <summary>
    /// Same fields as ShipToAddress but a separate type.
    /// </summary>
    public class BillToAddress
    {
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string CountryCode { get; set; }

        public string PostalCode { get; set; }

        public string StateCode { get; set; }
    }

    public class ShipToAddress
    {
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string CountryCode { get; set; }

        public string PostalCode { get; set; }

        public string StateCode { get; set; }
    }

    /// <summary>
    /// The cloud's gender text as a Gender; text it does not name is Unknown.
    /// </summary>
    public class StringToGenderEnumConverter : IValueConverter<string, Gender>
    {
        /// <summary>
        /// Parses with ignoreCase true, so "female" or "FEMALE" give Female, and null, empty or
        /// unmatched text give Unknown. Enum.TryParse also accepts numeric text, so "2" parses as
        /// Male.
        /// </summary>
        public Gender Convert(string sourceMember, ResolutionContext context) =>
            Enum.TryParse(sourceMember, true, out Gender gender) ? gender : Gender.Unknown;
    }
}
