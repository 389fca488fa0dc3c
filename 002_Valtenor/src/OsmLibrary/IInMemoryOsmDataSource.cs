namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// OSM data held in memory: it can be read, looked up, added to and removed from.
    /// </summary>
    public interface IInMemoryOsmDataSource : IOsmDataDirectAndFastAccess, IOsmDataFastStorage, IOsmDataStorage, IOsmDataWithBounds, IDisposable
    {
        /// <summary>
        /// Gets or sets the attribution text of the data.
        /// </summary>
        string AttributionText { get; set; }

        /// <summary>
        /// Gets the bounding boxes stored with the data.
        /// </summary>
        IList<OsmBoundingBox> BoundingBoxes { get; }

        /// <summary>
        /// Gets the notes stored with the data (type and text).
        /// </summary>
        IEnumerable<Tuple<string, string>> Notes { get; }

        /// <summary>
        /// Determines whether the relation is stored.
        /// </summary>
        bool HasRelation(long relationId);

        /// <summary>
        /// Gets the relation; throws if it is not stored.
        /// </summary>
        OsmRelation GetRelation(long relationId);

        /// <summary>
        /// Lists the stored nodes of the polyline, in order.
        /// </summary>
        IList<OsmNode> ListNodesForPolyline(ConnectedOsmWaysCollection polyline);

        /// <summary>
        /// Lists the stored way members of the relation, in member order.
        /// </summary>
        IList<OsmWay> ListRelationMemberWays(long relationId);

        /// <summary>
        /// Removes the node; does nothing if it is not stored.
        /// </summary>
        void RemoveNode(long id);

        /// <summary>
        /// Removes the way; does nothing if it is not stored.
        /// </summary>
        void RemoveWay(long id);

        /// <summary>
        /// Removes the relation; does nothing if it is not stored.
        /// </summary>
        void RemoveRelation(long id);
    }
}
