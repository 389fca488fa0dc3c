namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The common base of OSM nodes, ways and relations: ID, tags and the optional metadata.
    /// </summary>
    [Serializable]
    public abstract class OsmObjectBase : ITaggedObject
    {
        private readonly long objectId;
        private OsmTag[] tags;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmObjectBase"/> class.
        /// </summary>
        /// <param name="objectId">The OSM ID.</param>
        protected OsmObjectBase(long objectId)
        {
            this.objectId = objectId;
        }

        /// <summary>
        /// Gets the OSM ID.
        /// </summary>
        public long ObjectId
        {
            get { return this.objectId; }
        }

        /// <summary>
        /// Gets or sets the tags. May be <c>null</c> when the element has no tags.
        /// </summary>
        public OsmTag[] Tags
        {
            get { return this.tags; }
            set { this.tags = value; }
        }

        /// <summary>
        /// Gets or sets the metadata of the element, or <c>null</c> if it was not loaded.
        /// </summary>
        public OsmObjectExtendedData ExtendedData { get; set; }

        /// <summary>
        /// Gets a value indicating whether the element carries metadata.
        /// </summary>
        public bool HasExtendedData
        {
            get { return this.ExtendedData != null; }
        }

        /// <summary>
        /// Gets a value indicating whether the element should be shown: elements without metadata
        /// are visible; otherwise hidden or JOSM-deleted elements are not.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                OsmObjectExtendedData extendedData = this.ExtendedData;
                return extendedData == null || (extendedData.Visible && extendedData.Action != JosmObjectAction.Delete);
            }
        }

        /// <summary>
        /// Gets the number of tags.
        /// </summary>
        public int TagsCount
        {
            get { return this.tags == null ? 0 : this.tags.Length; }
        }

        /// <summary>
        /// Adds a tag, replacing the value of an existing tag with the same key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetTag(string key, string value)
        {
            if (this.tags != null)
            {
                for (int i = 0; i < this.tags.Length; i++)
                {
                    if (string.Equals(this.tags[i].Key, key, StringComparison.Ordinal))
                    {
                        this.tags[i] = new OsmTag(key, value);
                        return;
                    }
                }

                OsmTag[] newTags = new OsmTag[this.tags.Length + 1];
                Array.Copy(this.tags, newTags, this.tags.Length);
                newTags[this.tags.Length] = new OsmTag(key, value);
                this.tags = newTags;
            }
            else
            {
                this.tags = new[] { new OsmTag(key, value) };
            }
        }

        /// <inheritdoc />
        public bool HasTag(string key)
        {
            return this.FindTagIndex(key) >= 0;
        }

        /// <summary>
        /// Determines whether the element has the tag with the specified key and value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if such a tag exists.</returns>
        public bool HasTag(string key, string value)
        {
            int index = this.FindTagIndex(key);
            return index >= 0 && string.Equals(this.tags[index].Value, value, StringComparison.Ordinal);
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            int index = this.FindTagIndex(key);
            return index >= 0 ? this.tags[index].Value : null;
        }

        /// <summary>
        /// Enumerates the tags.
        /// </summary>
        /// <returns>The tags.</returns>
        public IEnumerable<OsmTag> EnumerateTags()
        {
            if (this.tags == null)
            {
                yield break;
            }

            foreach (OsmTag tag in this.tags)
            {
                yield return tag;
            }
        }

        private int FindTagIndex(string key)
        {
            if (this.tags == null)
            {
                return -1;
            }

            for (int i = 0; i < this.tags.Length; i++)
            {
                if (string.Equals(this.tags[i].Key, key, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
