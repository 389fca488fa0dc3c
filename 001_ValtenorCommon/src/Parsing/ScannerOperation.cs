namespace Valtenor.Common.Parsing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A scanner rule: when its condition holds for the current character, its actions run in
    /// order, each may return a token. A rule without actions skips the character.
    /// </summary>
    public class ScannerOperation
    {
        private readonly Func<ScannerTextReader, bool> condition;
        private readonly List<Func<ScannerTextReader, Token>> actions = new List<Func<ScannerTextReader, Token>>();
        private bool stopsParsing;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScannerOperation"/> class.
        /// </summary>
        /// <param name="condition">The condition on the reader's current character.</param>
        public ScannerOperation(Func<ScannerTextReader, bool> condition)
        {
            this.condition = condition;
        }

        public IList<Func<ScannerTextReader, Token>> Actions
        {
            get { return this.actions; }
        }

        /// <summary>
        /// Gets a value indicating whether matching this rule ends the scanning.
        /// </summary>
        public bool StopsParsing
        {
            get { return this.stopsParsing; }
        }

        /// <summary>
        /// Returns whether the rule applies to the reader's current character.
        /// </summary>
        public bool IsApplicable(ScannerTextReader reader)
        {
            return this.condition(reader);
        }

        /// <summary>
        /// Adds an action scanning a token.
        /// </summary>
        public ScannerOperation AddAction(Func<ScannerTextReader, Token> action)
        {
            this.actions.Add(action);
            return this;
        }

        /// <summary>
        /// Adds an action making a token of the given kind from the current character.
        /// </summary>
        public ScannerOperation AddAction(string tokenKind)
        {
            return this.AddAction(
                r =>
                {
                    r.Bookmark();
                    r.MoveNext();
                    return r.CreateTokenFromBookmark(tokenKind);
                });
        }

        /// <summary>
        /// Makes the rule end the scanning (the character is left unread).
        /// </summary>
        public ScannerOperation ParsingShouldStop()
        {
            this.stopsParsing = true;
            return this;
        }
    }
}
