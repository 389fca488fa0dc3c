namespace Valtenor.Common.Commands {
    /// <summary>
    /// One argument of a command line as written: either <c>value</c> or <c>name=value</c>; the
    /// quote characters are removed from the value.
    /// </summary>
    public class ExtractedCommandArgument {
        private readonly string rawText;
        private readonly string name;
        private readonly string value;

        public ExtractedCommandArgument(string rawText) {
            this.rawText = rawText;
            int equalsIndex = rawText.IndexOf('=');
            int quoteIndex = rawText.IndexOf('"');
            // a '=' inside quotes or at the start does not name the argument
            if (equalsIndex > 0 && (quoteIndex < 0 || equalsIndex < quoteIndex)) {
                name = rawText.Substring(0, equalsIndex);
                value = rawText.Substring(equalsIndex + 1).Replace("\"", string.Empty);
            } else {
                value = rawText.Replace("\"", string.Empty);
            }
        }

        /// <summary>
        /// Gets the argument text as written, quotes included.
        /// </summary>
        public string RawText {
            get { return rawText; }
        }

        /// <summary>
        /// Gets the argument name, or null for an unnamed value.
        /// </summary>
        public string Name {
            get { return name; }
        }

        public bool HasName {
            get { return name != null; }
        }

        public string Value {
            get { return value; }
        }
    }
}
