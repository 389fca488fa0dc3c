namespace Valtenor.OsmLibrary
{
    using System.Collections.Generic;

    /// <summary>
    /// Enumeration of all stored OSM elements.
    /// </summary>
    public interface IOsmDataDirectAccess
    {
        /// <summary>
        /// Gets the nodes.
        /// </summary>
        IEnumerable<OsmNode> Nodes { get; }

        /// <summary>
        /// Gets the ways.
        /// </summary>
        IEnumerable<OsmWay> Ways { get; }

        /// <summary>
        /// Gets the relations.
        /// </summary>
        IEnumerable<OsmRelation> Relations { get; }
    }
}
