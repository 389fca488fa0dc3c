namespace Valtenor.Common.Parsing
{
    using System;

    /// <summary>
    /// Character reader used by the scanner actions: walks the text keeping line and column, and
    /// cuts tokens from a bookmarked position up to (not including) the current character.
    /// </summary>
    public class ScannerTextReader
    {
        private readonly string text;
        private readonly IParsingResult parsingResult;
        private int index;
        private int line;
        private int column;
        private int bookmarkIndex;
        private TextPosition bookmarkPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScannerTextReader"/> class. Windows line
        /// ends are read as single new lines.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="parsingResult">The parsing result receiving the events.</param>
        public ScannerTextReader(string text, IParsingResult parsingResult)
        {
            this.text = (text ?? string.Empty).Replace("\r\n", "\n");
            this.parsingResult = parsingResult;
        }

        /// <summary>
        /// Gets the current character ('\0' at the end of text).
        /// </summary>
        public char CurrentChar
        {
            get { return this.IsEndOfText ? '\0' : this.text[this.index]; }
        }

        /// <summary>
        /// Gets a value indicating whether there is a character after the current one.
        /// </summary>
        public bool HasNext
        {
            get { return this.index + 1 < this.text.Length; }
        }

        /// <summary>
        /// Gets a value indicating whether all the text has been read.
        /// </summary>
        public bool IsEndOfText
        {
            get { return this.index >= this.text.Length; }
        }

        public bool IsNewLine
        {
            get { return !this.IsEndOfText && (this.CurrentChar == '\n' || this.CurrentChar == '\r'); }
        }

        public bool IsWhiteSpace
        {
            get { return !this.IsEndOfText && char.IsWhiteSpace(this.CurrentChar); }
        }

        /// <summary>
        /// Gets the position of the current character.
        /// </summary>
        public TextPosition Position
        {
            get { return new TextPosition(this.line, this.column, this.index); }
        }

        public IParsingResult ParsingResult
        {
            get { return this.parsingResult; }
        }

        /// <summary>
        /// Moves to the next character.
        /// </summary>
        public void MoveNext()
        {
            if (this.IsEndOfText)
            {
                return;
            }

            if (this.CurrentChar == '\n' || this.CurrentChar == '\r')
            {
                this.line++;
                this.column = 0;
            }
            else
            {
                this.column++;
            }

            this.index++;
        }

        /// <summary>
        /// Returns the character after the current one ('\0' if none).
        /// </summary>
        public char Peek()
        {
            return this.HasNext ? this.text[this.index + 1] : '\0';
        }

        /// <summary>
        /// Marks the current position as the start of the next token.
        /// </summary>
        public void Bookmark()
        {
            this.bookmarkIndex = this.index;
            this.bookmarkPosition = this.Position;
        }

        /// <summary>
        /// Creates a token whose value is the text from the bookmark up to the current character.
        /// </summary>
        public Token CreateTokenFromBookmark(string kind)
        {
            int end = Math.Min(this.index, this.text.Length);
            return new Token(kind, this.text.Substring(this.bookmarkIndex, Math.Max(0, end - this.bookmarkIndex)), this.bookmarkPosition);
        }

        /// <summary>
        /// Creates a token at the bookmark with the given value.
        /// </summary>
        public Token CreateTokenFromBookmark(string kind, string value)
        {
            return new Token(kind, value, this.bookmarkPosition);
        }

        /// <summary>
        /// Moves forward until the predicate holds for the current character.
        /// </summary>
        /// <returns>True if such a character was found, false at the end of text.</returns>
        public bool SkipUntil(Func<ScannerTextReader, bool> predicate)
        {
            while (!this.IsEndOfText)
            {
                if (predicate(this))
                {
                    return true;
                }

                this.MoveNext();
            }

            return false;
        }

        /// <summary>
        /// Moves forward while the predicate holds for the current character.
        /// </summary>
        /// <returns>True if it stopped on a character, false at the end of text.</returns>
        public bool SkipWhile(Func<ScannerTextReader, bool> predicate)
        {
            return this.SkipUntil(r => !predicate(r));
        }
    }
}
