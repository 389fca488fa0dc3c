namespace Valtenor.Common.Parsing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using log4net;

    /// <summary>
    /// Rule-based scanner: derived classes add rules (<see cref="AddOperation(char)"/>) in their
    /// constructor; the first rule applicable to the current character wins.
    /// </summary>
    public abstract class ScannerBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ScannerBase));

        private readonly List<ScannerOperation> operations = new List<ScannerOperation>();

        /// <summary>
        /// Scans the text into tokens. Scanning stops at an error (the result is finished), at an
        /// unexpected character or at a stopping rule.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="parsingResult">The result receiving the events.</param>
        /// <returns>The tokens, produced lazily.</returns>
        public IEnumerable<Token> Scan(string text, IParsingResult parsingResult)
        {
            ScannerTextReader reader = new ScannerTextReader(text, parsingResult);

            while (!reader.IsEndOfText && !parsingResult.IsFinished)
            {
                ScannerOperation operation = this.operations.Find(o => o.IsApplicable(reader));
                if (operation == null)
                {
                    parsingResult.AddUnexpectedCharacterEvent(reader.CurrentChar, reader);
                    yield break;
                }

                if (operation.StopsParsing)
                {
                    yield break;
                }

                int startIndex = reader.Position.StreamPosition;
                if (operation.Actions.Count == 0)
                {
                    reader.MoveNext();
                }

                foreach (Func<ScannerTextReader, Token> action in operation.Actions)
                {
                    Token token = action(reader);
                    if (token != null)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(CultureInfo.InvariantCulture, "Token {0}", token);
                        }

                        yield return token;
                    }

                    if (parsingResult.IsFinished)
                    {
                        yield break;
                    }
                }

                // a rule that consumed nothing must not be applied to the same character again
                if (reader.Position.StreamPosition == startIndex)
                {
                    reader.MoveNext();
                }
            }
        }

        /// <summary>
        /// Adds a rule for the given character.
        /// </summary>
        protected ScannerOperation AddOperation(char character)
        {
            return this.AddOperation(r => r.CurrentChar == character);
        }

        /// <summary>
        /// Adds a rule with the given condition.
        /// </summary>
        protected ScannerOperation AddOperation(Func<ScannerTextReader, bool> condition)
        {
            ScannerOperation operation = new ScannerOperation(condition);
            this.operations.Add(operation);
            return operation;
        }
    }
}
