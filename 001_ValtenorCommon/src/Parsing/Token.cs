namespace Valtenor.Common.Parsing
{
    using System.Globalization;

    /// <summary>
    /// A token produced by a scanner: its kind, value (usually the scanned text) and position.
    /// </summary>
    public class Token
    {
        private string kind;
        private object value;
        private readonly TextPosition textPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="Token"/> class.
        /// </summary>
        /// <param name="kind">The token kind.</param>
        /// <param name="value">The token value.</param>
        /// <param name="textPosition">The position where the token starts.</param>
        public Token(string kind, object value, TextPosition textPosition)
        {
            this.kind = kind;
            this.value = value;
            this.textPosition = textPosition;
        }

        public string Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public TextPosition TextPosition
        {
            get { return this.textPosition; }
        }

        /// <summary>
        /// Trims the white space around a string value.
        /// </summary>
        public void TrimStringValue()
        {
            string text = this.value as string;
            if (text != null)
            {
                this.value = text.Trim();
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} '{1}' ({2}:{3})", this.kind, this.value, this.textPosition.Line, this.textPosition.Column);
        }
    }
}
