namespace Valtenor.OsmLibrary.Features
{
    using System.Collections.Generic;
    using Valtenor.Geometry;

    /// <summary>
    /// A polygon made of outer rings with holes (inner rings).
    /// </summary>
    public interface IFeatureMultipolygonElement : IFeaturePolygonElement
    {
        /// <summary>
        /// Gets the outer rings.
        /// </summary>
        ICollection<IFeaturePolygonElement> OuterPolygons { get; }

        /// <summary>
        /// Gets the inner rings (holes).
        /// </summary>
        ICollection<IFeaturePolygonElement> InnerPolygons { get; }

        /// <summary>
        /// Lists the center point of every valid outer ring.
        /// </summary>
        /// <returns>The center points.</returns>
        IPointD2List ListAllCenterPoints();
    }
}
