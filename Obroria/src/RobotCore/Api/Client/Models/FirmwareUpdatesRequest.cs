/*
 * Builds a query string from optional firmware version fields and pulls a three-part version out
 * of a longer version string.
 */
using System;
using System.Text.RegularExpressions;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class FirmwareUpdatesRequest
    {
        public string Sku { get; set; }

        public string Wifi { get; set; }

        public string Main { get; set; }

        public string MainUI { get; set; }

        public string Language { get; set; }

        public string Locale { get; set; }

        public string ThingName { get; set; }

        /// <summary>
        /// Appends name=value for each field that is not null or whitespace, in a fixed order, then
        /// drops the leading ampersand. With Sku "X" and Locale "en" the result is
        /// sku=X&amp;locale=en, and with no fields set it is the empty string. Values are appended
        /// as given, without encoding.
        /// </summary>
        public string toQueryString()
        {
            string queryString = "";
            if(!String.IsNullOrWhiteSpace(Sku))
            {
                queryString += "&sku=" + Sku;
            }
            if(!String.IsNullOrWhiteSpace(Wifi))
            {
                queryString += "&wifiVersion=" + Wifi;
            }
            if(!String.IsNullOrWhiteSpace(Main))
            {
                queryString += "&mainVersion=" + Main;
            }
            if(!String.IsNullOrWhiteSpace(MainUI))
            {
                queryString += "&mainUIVersion=" + MainUI;
            }
            if(!String.IsNullOrWhiteSpace(Language))
            {
                queryString += "&languageVersion=" + Language;
            }
            if(!String.IsNullOrWhiteSpace(Locale))
            {
                queryString += "&locale=" + Locale;
            }
            if(!String.IsNullOrWhiteSpace(ThingName))
            {
                queryString += "&thingName=" + ThingName;
            }

            return String.IsNullOrWhiteSpace(queryString) ? queryString : queryString.Substring(1);
        }

        /// <summary>
        /// Finds the first run of three digit groups joined by dots or dashes and turns every dash
        /// in it into a dot. For example, "fw-1-2-3b" gives "1.2.3". With no match the input comes
        /// back unchanged, and a null input throws from Regex.Match.
        /// </summary>
        public static string extractSemanticVersion(string version)
        {
            string semanticVersionRegex = @"([0-9]+[\.-]+[0-9]+[\.-]+[0-9]+)";
            Match m = Regex.Match(version, semanticVersionRegex);
            if(m.Success) return m.Groups[0].Value.Replace("-", ".");
            return version;
        }
    }
}
