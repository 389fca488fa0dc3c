namespace Valtenor.OsmLibrary.Properties
{
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Checks a parsed <see cref="NumericZoomableValue"/>; problems are reported to the parsing context
    /// or thrown as a <see cref="System.FormatException"/> with their message.
    /// </summary>
    public interface INumericZoomableValueValidator
    {
        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <returns><c>true</c> if the value is valid.</returns>
        bool Validate(NumericZoomableValue value, ParsingContext parsingContext);
    }
}
