using System;
using System.Text.RegularExpressions;

namespace Obroria.Utils
{
    public static class ValidationUtils
    {
        // 1) http://www.regular-expressions.info/email.html
        public static string emailRegex = @"^[\w.%+-]+@[\w.-]+\.[\w]{2,6}$";

        // 1) Password requires at least one number
        // 2) At least one lower case
        // 3) At least one upper case
        // 4) With length between 8 and 24
        public static string passwordRegex = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).{8,24}$";

        public static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
        }

        public static bool IsNotNullOrEmpty(string text)
        {
            return text != null && text.Length > 0;
        }

        public static bool IsValidPassword(string password)
        {
            // Singleline lets '.' match newlines, so every character counts toward the 8 to 24
            // length.
            return Regex.IsMatch(password, passwordRegex, RegexOptions.Singleline, TimeSpan.FromMilliseconds(250));
        }
    }
}
