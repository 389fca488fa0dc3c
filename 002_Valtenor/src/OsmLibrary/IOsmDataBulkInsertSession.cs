namespace Valtenor.OsmLibrary
{
    using System;

    /// <summary>
    /// A session for adding many OSM elements to a storage at once (for example while reading a file).
    /// </summary>
    public interface IOsmDataBulkInsertSession : IDisposable
    {
        /// <summary>
        /// Adds a bounding box.
        /// </summary>
        void AddBoundingBox(OsmBoundingBox box);

        /// <summary>
        /// Adds a node.
        /// </summary>
        void AddNode(OsmNode node);

        /// <summary>
        /// Adds a note (for example the "note" or "meta" element of an OSM file).
        /// </summary>
        /// <param name="noteType">The type of the note.</param>
        /// <param name="note">The note text.</param>
        void AddNote(string noteType, string note);

        /// <summary>
        /// Adds a relation.
        /// </summary>
        void AddRelation(OsmRelation relation);

        /// <summary>
        /// Adds a way.
        /// </summary>
        void AddWay(OsmWay way);
    }
}
