namespace Valtenor.Common.Resources
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// <see cref="ITextDictionary"/> over a table of texts; an id missing from the table is its own text.
    /// </summary>
    public class TextDictionary : ITextDictionary
    {
        private readonly Dictionary<string, string> texts;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextDictionary"/> class with no texts, so every id is
        /// shown as it is.
        /// </summary>
        public TextDictionary()
            : this(new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextDictionary"/> class.
        /// </summary>
        /// <param name="texts">The texts by id.</param>
        public TextDictionary(IDictionary<string, string> texts)
        {
            this.texts = new Dictionary<string, string>(texts, StringComparer.Ordinal);
        }

        /// <inheritdoc/>
        public string GetText(string textId)
        {
            string text;
            return textId != null && this.texts.TryGetValue(textId, out text) ? text : textId;
        }
    }
}
