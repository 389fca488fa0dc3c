namespace Valtenor.Common.Parsing
{
    using System.Collections.Generic;

    /// <summary>
    /// Outcome of a parse: the tokens read, the events (errors, warnings) reported and whether the
    /// parsing should stop.
    /// </summary>
    public interface IParsingResult
    {
        /// <summary>
        /// Gets the parsed text.
        /// </summary>
        string ParsedText { get; }

        /// <summary>
        /// Gets the tokens read so far.
        /// </summary>
        IList<Token> Tokens { get; }

        /// <summary>
        /// Gets the reported events.
        /// </summary>
        IList<ParsingError> Events { get; }

        /// <summary>
        /// Gets or sets a value indicating whether parsing has finished (an error stops it).
        /// </summary>
        bool IsFinished { get; set; }

        /// <summary>
        /// Reports an event at a token; an error finishes the parsing.
        /// </summary>
        void AddEvent(ParsingEventSeverity severity, string message, Token token);

        /// <summary>
        /// Reports an event at a position; an error finishes the parsing.
        /// </summary>
        void AddEvent(ParsingEventSeverity severity, string message, TextPosition position);

        /// <summary>
        /// Reports that the text ended unexpectedly.
        /// </summary>
        void AddUnexpectedEndOfTextEvent(TextPosition position);

        /// <summary>
        /// Reports an unexpected character at the reader position.
        /// </summary>
        void AddUnexpectedCharacterEvent(char character, ScannerTextReader reader);

        /// <summary>
        /// Reports that a character was expected at the reader position.
        /// </summary>
        void AddCharacterExpectedEvent(char character, ScannerTextReader reader);

        /// <summary>
        /// Reports an unexpected token.
        /// </summary>
        void AddUnexpectedTokenEvent(Token token);
    }
}
