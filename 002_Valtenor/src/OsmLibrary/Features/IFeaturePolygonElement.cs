namespace Valtenor.OsmLibrary.Features
{
    using Valtenor.Geometry;

    /// <summary>
    /// A polygon element of a feature (a closed ring, or a multipolygon when
    /// <see cref="IsMultipolygon"/> is set).
    /// </summary>
    public interface IFeaturePolygonElement : IFeatureElement, IFeatureGeometryElement
    {
        /// <summary>
        /// Gets the area in square metres.
        /// </summary>
        double Area { get; }

        /// <summary>
        /// Gets a point chosen to stand for the polygon (for labels and icons).
        /// </summary>
        PointD2 CenterPoint { get; }

        /// <summary>
        /// Gets a value indicating whether the element is an <see cref="IFeatureMultipolygonElement"/>.
        /// </summary>
        bool IsMultipolygon { get; }

        /// <summary>
        /// Gets a value indicating whether the polygon can be drawn (it has enough points).
        /// </summary>
        bool IsValidPolygon { get; }
    }
}
