namespace Valtenor.Common.Parsing
{
    /// <summary>
    /// Parser of a text into a value.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public interface IParser<T>
    {
        /// <summary>
        /// Gets the value parsed last.
        /// </summary>
        T Value { get; }

        /// <summary>
        /// Parses the text, reporting errors to the context.
        /// </summary>
        /// <returns>True if the text parsed without errors.</returns>
        bool Parse(string text, ParsingContext parsingContext);
    }
}
