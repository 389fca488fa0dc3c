namespace Valtenor.OsmLibrary.Features
{
    using Valtenor.Geometry;

    /// <summary>
    /// The geometry shared by polyline and polygon feature elements: the points and their bounds.
    /// </summary>
    public interface IFeatureGeometryElement
    {
        /// <summary>
        /// Gets the points (X = longitude, Y = latitude for OSM data).
        /// </summary>
        IPointD2List Points { get; }

        /// <summary>
        /// Gets the bounds of the points.
        /// </summary>
        Bounds2 Bounds { get; }
    }
}
