/*
 * Holds everything one parse produces: the parsed object, the scanned tokens and the events
 * reported along the way. The scanner and the parser both write to the same instance, and each
 * Add...Event helper builds its message and funnels it into AddEvent with a position. Reporting an
 * Error sets IsFinished, which ScannerBase.Scan checks so that it stops yielding tokens. Warnings
 * and info events are only recorded. TextParserBase.AfterParse also sets IsFinished once parsing
 * ends.
 */
namespace Valtenor.Common.Parsing
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Outcome of parsing a text into an object of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the parsed object.</typeparam>
    public class ParsingResult<T> : IParsingResult
    {
        private readonly string parsedText;
        private readonly List<Token> tokens = new List<Token>();
        /// <summary>
        /// Every event is stored as a ParsingError whatever its severity, so callers filter on
        /// Severity.
        /// </summary>
        private readonly List<ParsingError> events = new List<ParsingError>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingResult{T}"/> class.
        /// </summary>
        /// <param name="parsedText">The text being parsed.</param>
        public ParsingResult(string parsedText)
        {
            this.parsedText = parsedText;
        }

        public T ParsedObject { get; set; }

        public string ParsedText
        {
            get { return this.parsedText; }
        }

        public IList<Token> Tokens
        {
            get { return this.tokens; }
        }

        public IList<ParsingError> Events
        {
            get { return this.events; }
        }

        public bool IsFinished { get; set; }

        public void AddEvent(ParsingEventSeverity severity, string message, Token token)
        {
            // The event is placed where the token starts, not at the scanner's current position.
            this.AddEvent(severity, message, token.TextPosition);
        }

        public void AddEvent(ParsingEventSeverity severity, string message, TextPosition position)
        {
            this.events.Add(new ParsingError(position.Line, position.Column, message, severity));
            // Only Error ends the scanning; Warning and Info leave it running.
            if (severity == ParsingEventSeverity.Error)
            {
                this.IsFinished = true;
            }
        }

        public void AddUnexpectedEndOfTextEvent(TextPosition position)
        {
            this.AddEvent(ParsingEventSeverity.Error, "Unexpected end of text", position);
        }

        public void AddUnexpectedCharacterEvent(char character, ScannerTextReader reader)
        {
            // The reader's position is that of the offending current character, since it has not
            // moved past it.
            this.AddEvent(ParsingEventSeverity.Error, string.Format(CultureInfo.InvariantCulture, "Unexpected character '{0}'", character), reader.Position);
        }

        public void AddCharacterExpectedEvent(char character, ScannerTextReader reader)
        {
            this.AddEvent(ParsingEventSeverity.Error, string.Format(CultureInfo.InvariantCulture, "Character '{0}' expected", character), reader.Position);
        }

        public void AddUnexpectedTokenEvent(Token token)
        {
            // A token without a value is reported by its kind instead, so a null Value still gives
            // a readable message.
            this.AddEvent(ParsingEventSeverity.Error, string.Format(CultureInfo.InvariantCulture, "Unexpected '{0}'", token.Value ?? token.Kind), token);
        }
    }
}
