namespace Valtenor.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringEx
    {
        /// <summary>
        /// Formats the string with the arguments (invariant culture).
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>The formatted string.</returns>
        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Returns the string with its characters in reverse order.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The reversed text.</returns>
        public static string Reverse(string text)
        {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// Splits the text into its lines (any line end).
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The lines, without line ends.</returns>
        public static IEnumerable<string> SplitIntoLines(string text)
        {
            using (StringReader reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// Turns a wildcard pattern into a regular expression matching the whole text: '*' stands
        /// for any run of characters and '?' for one character; other characters match themselves.
        /// </summary>
        /// <param name="pattern">The wildcard pattern.</param>
        /// <returns>The regular expression.</returns>
        public static string WildcardToRegex(string pattern)
        {
            StringBuilder regex = new StringBuilder("^");
            foreach (char c in pattern)
            {
                if (c == '*')
                {
                    regex.Append(".*");
                }
                else if (c == '?')
                {
                    regex.Append('.');
                }
                else
                {
                    regex.Append(Regex.Escape(c.ToString()));
                }
            }

            regex.Append('$');
            return regex.ToString();
        }
    }
}
