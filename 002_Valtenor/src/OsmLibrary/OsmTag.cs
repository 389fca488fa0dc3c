namespace Valtenor.OsmLibrary
{
    using System;
    using System.Globalization;

    /// <summary>
    /// One key/value tag of an OSM element.
    /// </summary>
    [Serializable]
    public struct OsmTag : IEquatable<OsmTag>
    {
        private readonly string key;
        private readonly string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmTag"/> struct.
        /// </summary>
        /// <param name="key">The tag key.</param>
        /// <param name="value">The tag value.</param>
        public OsmTag(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// Gets the tag key.
        /// </summary>
        public string Key
        {
            get { return this.key; }
        }

        /// <summary>
        /// Gets the tag value.
        /// </summary>
        public string Value
        {
            get { return this.value; }
        }

        public bool Equals(OsmTag other)
        {
            return string.Equals(this.key, other.key, StringComparison.Ordinal)
                && string.Equals(this.value, other.value, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is OsmTag && this.Equals((OsmTag)obj);
        }

        public override int GetHashCode()
        {
            return ((this.key == null ? 0 : this.key.GetHashCode()) * 397) ^ (this.value == null ? 0 : this.value.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}={1}", this.key, this.value);
        }
    }
}
