using Valtenor.Geometry;

namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// Converts coordinates from one spatial reference system into another.
    /// </summary>
    public interface ISrsTransformation
    {
        IPointD2 Transform(IPointD2 sourceCoords);
        IPointD2List Transform(IPointD2List sourceCoords);
        Bounds2 Transform(Bounds2 bounds);
    }
}
