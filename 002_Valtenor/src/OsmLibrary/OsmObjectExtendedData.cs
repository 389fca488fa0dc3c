namespace Valtenor.OsmLibrary
{
    using System;

    /// <summary>
    /// The metadata of an OSM element: version, timestamp, changeset, user and visibility.
    /// </summary>
    [Serializable]
    public class OsmObjectExtendedData
    {
        private bool visible = true;

        /// <summary>
        /// Gets or sets the version of the element.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the time of the last change, or <c>null</c> if unknown.
        /// </summary>
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the ID of the changeset of the last change.
        /// </summary>
        public long ChangesetId { get; set; }

        /// <summary>
        /// Gets or sets the ID of the user who made the last change.
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// Gets or sets the name of the user who made the last change.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the element is visible (not deleted).
        /// </summary>
        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        /// <summary>
        /// Gets or sets the JOSM editing action.
        /// </summary>
        public JosmObjectAction Action { get; set; }
    }
}
