namespace Valtenor.Common.Parsing
{
    using System.Collections.Generic;

    /// <summary>
    /// Collects the errors of a generated (Coco/R) parser.
    /// </summary>
    public class ParsingErrorsHandler
    {
        private readonly List<ParsingError> errors = new List<ParsingError>();

        public IList<ParsingError> Errors
        {
            get { return this.errors; }
        }

        /// <summary>
        /// Gets a value indicating whether any error (not a warning) was collected.
        /// </summary>
        public bool HasAnyErrors
        {
            get { return this.errors.Exists(e => e.Severity == ParsingEventSeverity.Error); }
        }

        /// <summary>
        /// Reports a semantic error at a line and column.
        /// </summary>
        public void SemErr(int line, int col, string message)
        {
            this.errors.Add(new ParsingError(line, col, message));
        }

        /// <summary>
        /// Reports a warning at a line and column.
        /// </summary>
        public void Warning(int line, int col, string message)
        {
            this.errors.Add(new ParsingError(line, col, message).MarkAsWarning());
        }
    }
}
