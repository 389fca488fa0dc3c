namespace Valtenor.OsmLibrary.Features
{
    using Valtenor.Geometry;

    /// <summary>
    /// A point element of a feature.
    /// </summary>
    public interface IFeaturePointElement : IFeatureElement
    {
        /// <summary>
        /// Gets the X coordinate (longitude).
        /// </summary>
        double X { get; }

        /// <summary>
        /// Gets the Y coordinate (latitude).
        /// </summary>
        double Y { get; }

        /// <summary>
        /// Gets the point.
        /// </summary>
        PointD2 Point { get; }

        /// <summary>
        /// Gets the bounds of the point (a zero-sized box).
        /// </summary>
        Bounds2 Bounds { get; }
    }
}
