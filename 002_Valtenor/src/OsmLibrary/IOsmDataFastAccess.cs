namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// Lookup of nodes by ID.
    /// </summary>
    public interface IOsmDataFastAccess
    {
        /// <summary>
        /// Determines whether the node is stored.
        /// </summary>
        bool HasNode(long nodeId);

        /// <summary>
        /// Gets the node; throws if it is not stored.
        /// </summary>
        OsmNode GetNode(long nodeId);
    }
}
