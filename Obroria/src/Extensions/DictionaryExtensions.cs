using System;
using System.Collections.Generic;
using System.Linq;

namespace Obroria.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value of the key, matched ignoring case; the default when there is none.
        /// </summary>
        public static TValue GetValueCaseInsensitiveOrDefault<TValue>(this IDictionary<string, TValue> dictionary, string key)
        {
            if (dictionary == null || key == null)
                return default;
            if (dictionary.TryGetValue(key, out var value))
                return value;
            return dictionary.FirstOrDefault(pair => string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
        }
    }
}
