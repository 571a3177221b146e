/*
 * Parses pipe-and-semicolon delimited strings into lists of states or countries, orders a country
 * list with the US first, and strips non-ASCII characters from text.
 */
using System;
using System.Text.RegularExpressions;

namespace Obroria.Utils
{
    using System.Collections.Generic;
    using System.Linq;
    using Obroria.RobotCore.Api.Client.Models;
    using Obroria.Ui.Models;
    
    public static class StringsParserUtils
     {
        /// <summary>
        /// Parse the string list of specified format to create the list of AddressStateOrCountry
        /// </summary>
        /// <param name="addressString"> The list of state or province abrreviation and name in the specified format
        /// "TX;TX|NY;NY|..."</param>
        /// <returns></returns>
        public static List<AddressStateOrCountry> GetStateOrCountryListFromString(string addressString)
        {
            List<AddressStateOrCountry> addressStateOrProvidences = new List<AddressStateOrCountry>();

            // Null or empty input returns an empty list, not null.
            if (!string.IsNullOrEmpty(addressString))
            {
                // Example: "TX;Texas|NY;New York" yields two entries; an item such as "CA" or
                // "A;B;C" without exactly one semicolon is skipped silently.
                string[] states = addressString.Split('|');

                foreach (string state in states)
                {
                    string[] parsedState = state.Split(';');
                    if (parsedState.Length == 2)
                    {
                        addressStateOrProvidences.Add(new AddressStateOrCountry() { Abbreviation = parsedState[0], Name = parsedState[1] });
                    }
                }
            }

            return addressStateOrProvidences;
        }

        public static List<Country> GetCountryListFromString(string countryString)
        {
            List<Country> countries = new List<Country>();

            if (!string.IsNullOrEmpty(countryString))
            {
                // Same format and rules as the state list, with the first part stored as
                // IsoShortName.
                string[] countryStrings = countryString.Split('|');

                foreach (string c in countryStrings)
                {
                    string[] parsedCountryAbbreviationName = c.Split(';');
                    if (parsedCountryAbbreviationName.Length == 2)
                    {
                        countries.Add(new Country() { IsoShortName = parsedCountryAbbreviationName[0], Name = parsedCountryAbbreviationName[1] });
                    }
                }
            }

            return countries;
        }

        public static IEnumerable<Country> SortUSFirstCountryList(IEnumerable<Country> countryList)
        {
            //Add country US always on top
            IEnumerable<Country> usCountry = countryList.Where(c => c.IsoShortName.ToLower().Equals("us"));
            // The US match is case-insensitive through ToLower, and every other country is sorted
            // by Name. The result is lazy, so countryList is enumerated again each time the
            // returned sequence is read.
            var otherCountries = countryList.Except(usCountry).OrderBy(c => c.Name);
            IEnumerable<Country> sortedCountry = usCountry.Concat(otherCountries);
            return sortedCountry;
        }

        /// <summary>
        /// Removes every character above U+007F, e.g. "Café" becomes "Caf"; null or empty input
        /// returns an empty string.
        /// </summary>
        public static string RemoveNonASCIICharacters(this string s) =>
            string.IsNullOrEmpty(s) ? string.Empty : Regex.Replace(s, @"[^\u0000-\u007F]+", string.Empty);

    }   
}
