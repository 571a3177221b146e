/*
 * Gathers query parameters in the order they are added and joins them onto the address only when
 * Build is called. Numbers are written in the invariant culture, so a decimal separator is always
 * '.'. Each Create returns a new builder, so parameters never carry over from one Uri to the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Obroria
{
    /// <summary>
    /// Builds a Uri from an address and query parameters; values are escaped and numbers written
    /// in the invariant culture.
    /// </summary>
    public class UriBuilderCreator : IUriBuilderCreator
    {
        public IUriBuilder Create(string uri) => new QueryUriBuilder(uri);

        private class QueryUriBuilder : IUriBuilder
        {
            private readonly string _uri;
            /// <summary>
            /// A list, not a dictionary, so a name added twice appears twice, in the order added.
            /// </summary>
            private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

            public QueryUriBuilder(string uri)
            {
                _uri = uri;
            }

            public IUriBuilder Add(string name, double paramValue) => Add(name, paramValue.ToString(CultureInfo.InvariantCulture));

            public IUriBuilder Add(string name, int paramValue) => Add(name, paramValue.ToString(CultureInfo.InvariantCulture));

            public IUriBuilder Add(string name, string paramValue)
            {
                _parameters.Add(new KeyValuePair<string, string>(name, paramValue));
                return this;
            }

            public Uri Build()
            {
                // With no parameters the address is passed to Uri unchanged.
                if (!_parameters.Any())
                    return new Uri(_uri);
                // Names and values are both percent-escaped, and a null value becomes empty. For
                // example, Add("q", "a b") then Add("n", 2) gives the query "q=a%20b&n=2".
                var query = string.Join("&", _parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
                // An address that already holds a '?' gets '&' before the new parameters instead
                // of a second '?'.
                return new Uri(_uri + (_uri.Contains("?") ? "&" : "?") + query);
            }
        }
    }
}
