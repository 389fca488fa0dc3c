/*
 * Splits rendering-rules text into tokens. Tabs become INDENT tokens and line breaks become
 * NEWLINE tokens. Text starting with '//' becomes a COMMENT token. Other spaces are skipped. A run
 * starting with a letter, digit, '_' or '.' is read as a NAME, optionally followed by ':' and a
 * VALUE up to the end of the line. For example, 'line-width: 2' yields NAME 'line-width' and VALUE
 * '2'.
 */
using System;
using System.Linq.Expressions;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing {
    public class RenderingRulesTextScanner : ScannerBase {
        #region Constructors and destructors

        /// <summary>
        /// The parser relies on each tab giving its own INDENT token, because it counts them to get
        /// a line's indentation.
        /// </summary>
        public RenderingRulesTextScanner() {
            AddOperation('\t').AddAction(TokenIndent);
            AddOperation('/').AddAction(ScanComment);
            AddOperation(r => r.IsNewLine).AddAction(TokenNewLine);

            // Both actions are registered on one operation: ScanName reads the name, then
            // ScanValue reads the value if the name is followed by ':'.
            AddOperation(r => char.IsLetterOrDigit(r.CurrentChar) || r.CurrentChar == '_' || r.CurrentChar == '.')
                    .AddAction(ScanName)
                    .AddAction(ScanValue);

            // Other whitespace is consumed without producing a token.
            AddOperation(r => r.IsWhiteSpace);
        }

        #endregion

        #region Public constants

        public const string TokenComment = "COMMENT";
        public const string TokenIndent = "INDENT";
        public const string TokenName = "NAME";
        public const string TokenNewLine = "NEWLINE";
        public const string TokenValue = "VALUE";

        #endregion

        #region Private static methods

        /// <summary>
        /// A single '/' that is not followed by a second '/' records a character-expected error and
        /// produces no token.
        /// </summary>
        private static Token ScanComment(ScannerTextReader reader) {
            reader.Bookmark();
            reader.MoveNext();
            if (reader.CurrentChar != '/') {
                reader.ParsingResult.AddCharacterExpectedEvent('/', reader);
                return null;
            }

            // The comment runs to the end of the line but stops before the line break, so the
            // NEWLINE token is still produced.
            reader.SkipUntil(r => r.IsNewLine);

            return reader.CreateTokenFromBookmark(TokenComment);
        }

        private static Token ScanName(ScannerTextReader reader) {
            reader.Bookmark();

            // Spaces, tabs, '-' and ',' are allowed inside a name, so 'import-script' or a
            // multi-word name is read as one token. ':' is not allowed, so the scan stops there
            // for ScanValue.
            reader.SkipWhile(r => !r.IsNewLine &&
                                  (char.IsLetterOrDigit(r.CurrentChar) ||
                                   r.CurrentChar == ' ' ||
                                   r.CurrentChar == '\t' ||
                                   r.CurrentChar == '_' ||
                                   r.CurrentChar == '-' ||
                                   r.CurrentChar == '.' ||
                                   r.CurrentChar == ','));
            // Trimming drops the trailing spaces or tabs that the scan took in before ':' or the
            // end of the line.
            Token token = reader.CreateTokenFromBookmark(TokenName);
            token.TrimStringValue();

            return token;
        }

        /// <summary>
        /// Returns null when the name is not followed by ':', so a line that is only a name gets no
        /// value token.
        /// </summary>
        private static Token ScanValue(ScannerTextReader reader) {
            if (reader.CurrentChar != ':')
                return null;

            reader.Bookmark();
            reader.MoveNext();
            // The second bookmark is set after the colon has been passed, so the colon is left out
            // of the value text.
            reader.Bookmark();

            reader.SkipUntil(r => r.IsNewLine);
            Token token = reader.CreateTokenFromBookmark(TokenValue);
            token.TrimStringValue();

            return token;
        }

        #endregion
    }
}
