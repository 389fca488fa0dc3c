namespace Valtenor.Common.Parsing
{
    using System.Collections.Generic;

    /// <summary>
    /// Collects the errors found while parsing a (sub)text that starts at a known position.
    /// </summary>
    public class ParsingContext
    {
        private readonly TextPosition startPosition;
        private readonly List<ParsingError> errors = new List<ParsingError>();
        private int errorsMarker;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingContext"/> class for a text starting at 0/0.
        /// </summary>
        public ParsingContext()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingContext"/> class for a text starting at the position.
        /// </summary>
        /// <param name="startPosition">The position where the parsed text starts.</param>
        public ParsingContext(TextPosition startPosition)
        {
            this.startPosition = startPosition;
        }

        /// <summary>
        /// Gets the errors added so far.
        /// </summary>
        public IEnumerable<ParsingError> Errors
        {
            get { return this.errors; }
        }

        /// <summary>
        /// Gets a value indicating whether any error or warning was added since the last
        /// <see cref="ClearErrorsMarker"/>.
        /// </summary>
        public bool HasAnyErrorsOrWarningsSinceMarker
        {
            get { return this.errors.Count > this.errorsMarker; }
        }

        /// <summary>
        /// Adds an error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="relativeToStartPosition">If true, the error's line and column are relative to the
        /// start position of this context and are moved by it.</param>
        public void AddError(ParsingError error, bool relativeToStartPosition)
        {
            if (relativeToStartPosition)
            {
                TextPosition absolute = this.startPosition + new TextPosition(error.Line, error.Col);
                error.Line = absolute.Line;
                error.Col = absolute.Column;
            }

            this.errors.Add(error);
        }

        /// <summary>
        /// Adds errors whose positions are relative to the start position of this context.
        /// </summary>
        /// <param name="errorsToAdd">The errors.</param>
        public void AddErrors(IEnumerable<ParsingError> errorsToAdd)
        {
            this.AddErrors(errorsToAdd, true);
        }

        /// <summary>
        /// Adds errors.
        /// </summary>
        /// <param name="errorsToAdd">The errors.</param>
        /// <param name="relativeToStartPosition">See <see cref="AddError"/>.</param>
        public void AddErrors(IEnumerable<ParsingError> errorsToAdd, bool relativeToStartPosition)
        {
            foreach (ParsingError error in errorsToAdd)
            {
                this.AddError(error, relativeToStartPosition);
            }
        }

        /// <summary>
        /// Sets the marker after the errors added so far.
        /// </summary>
        public void ClearErrorsMarker()
        {
            this.errorsMarker = this.errors.Count;
        }
    }
}
