/*
 * Passes each call straight to one shared libphonenumber PhoneNumberUtil, so parsing, validation
 * and formatting rules are the library's own.
 */
using PhoneNumbers;

namespace Obroria.RobotCore.Internationalization
{
    /// <summary>
    /// Phone numbers read, checked and written with libphonenumber.
    /// </summary>
    public class PhoneNumberService : IPhoneNumberService
    {
        /// <summary>
        /// GetInstance returns the library's process-wide instance, loaded with its region
        /// metadata.
        /// </summary>
        private readonly PhoneNumberUtil _phoneNumberUtil = PhoneNumberUtil.GetInstance();

        public PhoneNumber GetExampleNumber(string regionCode) => _phoneNumberUtil.GetExampleNumber(regionCode);

        public PhoneNumber Parse(string value, string regionCode) => _phoneNumberUtil.Parse(value, regionCode);

        public string Format(PhoneNumber phoneNumber, PhoneNumberFormat phoneNumberFormat) => _phoneNumberUtil.Format(phoneNumber, phoneNumberFormat);

        public bool IsValidNumber(PhoneNumber phoneNumber) => _phoneNumberUtil.IsValidNumber(phoneNumber);

        /// <summary>
        /// A loose check that a string could be a phone number. Parse, by contrast, throws
        /// NumberParseException on input it cannot read.
        /// </summary>
        public bool IsViablePhoneNumber(string value) => PhoneNumberUtil.IsViablePhoneNumber(value);
    }
}
