/*
 * Builds lowercase string keys for a product's error code texts and looks them up through the
 * string provider. Only the title key decides whether texts exist for that code.
 */
namespace Obroria.Internationalization
{
    /// <summary>
    /// The texts of a product's error codes: "error_{base model}_{code}_banner", "_title" and
    /// "_message".
    /// </summary>
    public static class StringProviderEx
    {
        /// <summary>
        /// Only the title is checked, through GetStringOrEmpty; a missing or empty title means
        /// false even if a banner or message exists.
        /// </summary>
        public static bool HasErrorCodeStrings(this IStringProvider stringProvider, string baseModelNumber, string code)
            => !string.IsNullOrEmpty(stringProvider.GetStringOrEmpty(ErrorCodeToken(baseModelNumber, code, "title")));

        public static string GetErrorCodeBannerText(this IStringProvider stringProvider, string baseModelNumber, string code)
            => stringProvider.GetString(ErrorCodeToken(baseModelNumber, code, "banner"));

        public static string GetErrorCodeTitleText(this IStringProvider stringProvider, string baseModelNumber, string code)
            => stringProvider.GetString(ErrorCodeToken(baseModelNumber, code, "title"));

        public static string GetErrorCodeMessage(this IStringProvider stringProvider, string baseModelNumber, string code)
            => stringProvider.GetString(ErrorCodeToken(baseModelNumber, code, "message"));

        /// <summary>
        /// Base model "AB12", code "E5" and part "title" give "error_ab12_e5_title". A null part
        /// becomes empty, as in "error__e5_title".
        /// </summary>
        private static string ErrorCodeToken(string baseModelNumber, string code, string part)
            => $"error_{baseModelNumber?.ToLower()}_{code?.ToLower()}_{part}";
    }
}
