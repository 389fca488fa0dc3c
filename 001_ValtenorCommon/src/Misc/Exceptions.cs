namespace Valtenor.Common.Misc
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Builds exceptions with messages formatted from a format string and its arguments.
    /// </summary>
    public static class Exceptions
    {
        /// <summary>
        /// Creates an <see cref="InvalidOperationException"/> whose message is <paramref name="format"/>
        /// filled with <paramref name="args"/>; the caller throws it.
        /// </summary>
        public static InvalidOperationException InvalidOperation(string format, params object[] args)
        {
            return new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
