namespace Valtenor.Common.Parsing
{
    using System.Collections.Generic;
    using log4net;

    /// <summary>
    /// Parser of a text scanned by <typeparamref name="TScanner"/> into a <typeparamref name="TResult"/>.
    /// </summary>
    /// <typeparam name="TResult">The type of the parsed object.</typeparam>
    /// <typeparam name="TScanner">The scanner type.</typeparam>
    public abstract class TextParserBase<TResult, TScanner>
        where TScanner : ScannerBase, new()
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TextParserBase<TResult, TScanner>));

        /// <summary>
        /// Parses the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The parsing result with the parsed object and the events.</returns>
        public ParsingResult<TResult> Parse(string text)
        {
            ParsingResult<TResult> result = new ParsingResult<TResult>(text);
            this.BeforeParse(result);

            TScanner scanner = new TScanner();
            using (IEnumerator<Token> tokens = scanner.Scan(text, result).GetEnumerator())
            {
                this.ParseTokens(tokens, result);
            }

            this.AfterParse(result);
            return result;
        }

        /// <summary>
        /// Called before the tokens are parsed.
        /// </summary>
        protected virtual void BeforeParse(ParsingResult<TResult> result)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Parsing {0} characters", result.ParsedText == null ? 0 : result.ParsedText.Length);
            }
        }

        /// <summary>
        /// Called after the tokens are parsed; marks the result finished.
        /// </summary>
        protected virtual void AfterParse(ParsingResult<TResult> result)
        {
            result.IsFinished = true;
        }

        /// <summary>
        /// Parses the tokens into the result.
        /// </summary>
        protected abstract void ParseTokens(IEnumerator<Token> tokens, ParsingResult<TResult> result);
    }
}
