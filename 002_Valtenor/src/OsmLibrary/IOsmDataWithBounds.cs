namespace Valtenor.OsmLibrary
{
    using Valtenor.Geometry;

    /// <summary>
    /// OSM data that can tell its bounds.
    /// </summary>
    public interface IOsmDataWithBounds
    {
        /// <summary>
        /// Calculates the bounds of the data.
        /// </summary>
        Bounds2 CalculateBounds();
    }
}
