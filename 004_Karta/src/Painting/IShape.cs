/*
 * A shape with bounds and a rotation.
 */
using Valtenor.Geometry;

namespace Karta.Painting
{
    public interface IShape
    {
        Bounds2 ShapeBounds
        {
            get;
        }

        float Rotation
        {
            get;
        }
    }
}
