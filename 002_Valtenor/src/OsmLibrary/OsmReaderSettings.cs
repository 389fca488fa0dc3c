namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// What an OSM reader loads.
    /// </summary>
    public class OsmReaderSettings
    {
        private bool loadExtendedData = true;

        /// <summary>
        /// Gets or sets a value indicating whether "created_by" tags are dropped.
        /// </summary>
        public bool IgnoreCreatedByTags { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the element metadata (version, user, timestamp...)
        /// is loaded. The default is <c>true</c>.
        /// </summary>
        public bool LoadExtendedData
        {
            get { return this.loadExtendedData; }
            set { this.loadExtendedData = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether nodes are skipped.
        /// </summary>
        public bool SkipNodes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ways are skipped.
        /// </summary>
        public bool SkipWays { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether relations are skipped.
        /// </summary>
        public bool SkipRelations { get; set; }
    }
}
