namespace Valtenor.Common.Parsing
{
    /// <summary>
    /// Severity of a parsing event or error.
    /// </summary>
    public enum ParsingEventSeverity
    {
        /// <summary>
        /// Information only.
        /// </summary>
        Info,

        /// <summary>
        /// A problem that does not stop the parsing.
        /// </summary>
        Warning,

        /// <summary>
        /// An error.
        /// </summary>
        Error,
    }
}
