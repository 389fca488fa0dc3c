namespace Valtenor.OsmLibrary
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The kind of OSM element a reference (relation member) points to. The integer values index
    /// the formatting table of <see cref="InMemoryOsmDatabase.FormatOsmReferenceType"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
    public enum OsmReferenceType
    {
        /// <summary>
        /// No reference.
        /// </summary>
        None = 0,

        /// <summary>
        /// A node.
        /// </summary>
        Node = 1,

        /// <summary>
        /// A way.
        /// </summary>
        Way = 2,

        /// <summary>
        /// A relation.
        /// </summary>
        Relation = 3,

        /// <summary>
        /// A reference to a way (the same as <see cref="Way"/>).
        /// </summary>
        WayReference = Way,
    }
}
