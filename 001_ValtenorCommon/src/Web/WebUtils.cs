namespace Valtenor.Common.Web
{
    using System;
    using System.Collections.Specialized;

    /// <summary>
    /// Helpers for web addresses.
    /// </summary>
    public static class WebUtils
    {
        /// <summary>
        /// Parses a URL query ("?a=1&amp;b=x+y", the leading '?' optional) into its decoded name/value pairs.
        /// A part without '=' gets a null name and the part as value.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>The pairs.</returns>
        public static NameValueCollection ParseQueryString(string query)
        {
            NameValueCollection result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(query))
            {
                return result;
            }

            if (query[0] == '?')
            {
                query = query.Substring(1);
            }

            foreach (string part in query.Split('&'))
            {
                if (part.Length == 0)
                {
                    continue;
                }

                int equalsIndex = part.IndexOf('=');
                if (equalsIndex < 0)
                {
                    result.Add(null, Decode(part));
                }
                else
                {
                    result.Add(Decode(part.Substring(0, equalsIndex)), Decode(part.Substring(equalsIndex + 1)));
                }
            }

            return result;
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
