namespace Valtenor.OsmLibrary.Grids
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// A simple collection of tags, usable as the base of objects that are matched by spatial
    /// conditions. Values are kept as text (formatted in the invariant culture).
    /// </summary>
    public class Tags : ITaggedObject
    {
        private readonly Dictionary<string, string> tags = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// Gets the number of tags.
        /// </summary>
        public int TagsCount
        {
            get { return this.tags.Count; }
        }

        /// <summary>
        /// Adds a tag, replacing an existing tag with the same key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value; converted to text in the invariant culture.</param>
        public void AddTag(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            this.tags[key] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public bool HasTag(string key)
        {
            return this.tags.ContainsKey(key);
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            string value;
            return this.tags.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Enumerates the tags.
        /// </summary>
        /// <returns>The key/value pairs.</returns>
        public IEnumerable<KeyValuePair<string, string>> EnumerateTags()
        {
            return this.tags;
        }
    }
}
