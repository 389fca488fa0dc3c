namespace Valtenor.OsmLibrary.CoastlinesProcessing
{
    /// <summary>
    /// Why coastline processing failed.
    /// </summary>
    public enum CoastlineProcessingErrorCode
    {
        /// <summary>
        /// The data has no bounds (no bounding box and no nodes).
        /// </summary>
        NoBounds,

        /// <summary>
        /// The coastline pieces could not be joined with the bounds into polygons.
        /// </summary>
        InconsistentCoastline,
    }
}
