namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valtenor.OsmLibrary.Grids;

    /// <summary>
    /// A description of a feature element for display and scripting: its type, ID, the object it
    /// comes from and extra properties (such as the number of nodes).
    /// </summary>
    public class FeatureElementInfo
    {
        private readonly string featureType;
        private readonly object source;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureElementInfo"/> class.
        /// </summary>
        /// <param name="featureType">The element type ("OSM way", "contour"...).</param>
        /// <param name="source">The object the element comes from; its tags are listed by
        /// <see cref="EnumerateTagsSorted"/>.</param>
        public FeatureElementInfo(string featureType, object source)
        {
            this.featureType = featureType;
            this.source = source;
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public string FeatureType
        {
            get { return this.featureType; }
        }

        /// <summary>
        /// Gets the object the element comes from.
        /// </summary>
        public object Source
        {
            get { return this.source; }
        }

        /// <summary>
        /// Gets or sets the ID of the element.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets the extra properties.
        /// </summary>
        public IDictionary<string, object> Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// Enumerates the tags of the source object sorted by key (ordinal).
        /// </summary>
        /// <returns>The tags.</returns>
        public IEnumerable<KeyValuePair<string, string>> EnumerateTagsSorted()
        {
            IEnumerable<KeyValuePair<string, string>> tags;
            OsmObjectBase osmObject = this.source as OsmObjectBase;
            Tags tagsObject = this.source as Tags;
            if (osmObject != null)
            {
                tags = osmObject.EnumerateTags().Select(t => new KeyValuePair<string, string>(t.Key, t.Value));
            }
            else if (tagsObject != null)
            {
                tags = tagsObject.EnumerateTags();
            }
            else
            {
                tags = Enumerable.Empty<KeyValuePair<string, string>>();
            }

            return tags.OrderBy(t => t.Key, StringComparer.Ordinal);
        }
    }
}
