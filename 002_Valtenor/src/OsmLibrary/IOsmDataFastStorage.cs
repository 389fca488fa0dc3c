namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// Direct adding of OSM elements.
    /// </summary>
    public interface IOsmDataFastStorage
    {
        /// <summary>
        /// Adds a node.
        /// </summary>
        void AddNode(OsmNode node);

        /// <summary>
        /// Adds a way.
        /// </summary>
        void AddWay(OsmWay way);

        /// <summary>
        /// Adds a relation.
        /// </summary>
        void AddRelation(OsmRelation relation);
    }
}
