namespace Valtenor.Common.Parsing
{
    using System.Globalization;

    /// <summary>
    /// An error (or warning) found while parsing, with its line and column.
    /// </summary>
    public class ParsingError
    {
        private int line;
        private int col;
        private readonly string errorMessage;
        private ParsingEventSeverity severity = ParsingEventSeverity.Error;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingError"/> class without a position.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public ParsingError(string errorMessage)
        {
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingError"/> class with a formatted message.
        /// </summary>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public ParsingError(string format, params object[] args)
            : this(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingError"/> class at a position.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="col">The column.</param>
        /// <param name="errorMessage">The error message.</param>
        public ParsingError(int line, int col, string errorMessage)
        {
            this.line = line;
            this.col = col;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingError"/> class at a position with a severity.
        /// </summary>
        public ParsingError(int line, int col, string errorMessage, ParsingEventSeverity severity)
            : this(line, col, errorMessage)
        {
            this.severity = severity;
        }

        public int Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public int Col
        {
            get { return this.col; }
            set { this.col = value; }
        }

        public string ErrorMessage
        {
            get { return this.errorMessage; }
        }

        public ParsingEventSeverity Severity
        {
            get { return this.severity; }
        }

        /// <summary>
        /// Marks the error as a warning.
        /// </summary>
        /// <returns>This error.</returns>
        public ParsingError MarkAsWarning()
        {
            this.severity = ParsingEventSeverity.Warning;
            return this;
        }

        /// <summary>
        /// Shifts the 0-based line and column so they count from 1.
        /// </summary>
        public void AdjustAsLinesAndColsStartingFrom1()
        {
            this.line++;
            this.col++;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}:{2}): {3}", this.severity, this.line, this.col, this.errorMessage);
        }
    }
}
