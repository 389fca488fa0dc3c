namespace Valtenor.Common.Props
{
    using Valtenor.Common.Parsing;

    /// <summary>
    /// A value type that parses and serializes itself (needs a public parameterless constructor).
    /// </summary>
    public interface ISelfDescribingType
    {
        /// <summary>
        /// Gets the human readable type name.
        /// </summary>
        string TypeHumanName { get; }

        /// <summary>
        /// Parses the value from text.
        /// </summary>
        void Parse(string value);

        /// <summary>
        /// Parses the value from text, reporting errors to the context.
        /// </summary>
        void Parse(string value, ParsingContext parsingContext);

        /// <summary>
        /// Serializes the value to text.
        /// </summary>
        string SerializeToString();
    }
}
