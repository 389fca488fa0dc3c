namespace Valtenor.OsmLibrary
{
    using Valtenor.Geometry;

    /// <summary>
    /// Enumeration of all elements plus lookup of nodes and ways by ID.
    /// </summary>
    public interface IOsmDataDirectAndFastAccess : IOsmDataDirectAccess, IOsmDataFastAccess
    {
        /// <summary>
        /// Determines whether the way is stored.
        /// </summary>
        bool HasWay(long wayId);

        /// <summary>
        /// Gets the way; throws if it is not stored.
        /// </summary>
        OsmWay GetWay(long wayId);

        /// <summary>
        /// Calculates the bounds of the stored nodes of the way.
        /// </summary>
        Bounds2 GetWayBounds(OsmWay way);
    }
}
