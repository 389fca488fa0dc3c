using Valtenor.Geometry;

namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// Hands out transformations between pairs of SRIDs. Registered transformations take
    /// precedence over the general ones built from the systems' definitions.
    /// </summary>
    public interface ISrsTransformationService
    {
        ISrsTransformation GetTransformation(int fromSrid, int toSrid);
        void RegisterTransformation(ISrsTransformation transformation, int fromSrid, int toSrid);
        /// <summary>
        /// Returns the box transformed into toSrid; a box already in toSrid is returned as it is.
        /// </summary>
        BoundingBox TransformBbox(BoundingBox bbox, int toSrid);
    }
}
