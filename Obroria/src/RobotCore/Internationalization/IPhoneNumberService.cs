/*
 * Wraps the PhoneNumbers library to provide example numbers per region, parsing with a region
 * code, formatting, and validity and viability checks.
 */
using PhoneNumbers;

namespace Obroria.RobotCore.Internationalization
{
    public interface IPhoneNumberService
    {
        PhoneNumber GetExampleNumber(string regionCode);

        PhoneNumber Parse(string value, string regionCode);

        string Format(PhoneNumber phoneNumber, PhoneNumberFormat phoneNumberFormat);

        bool IsValidNumber(PhoneNumber phoneNumber);

        bool IsViablePhoneNumber(string value);
    }
}
