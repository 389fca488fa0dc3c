/*
 * A touchable element that moves by an anchor and delta and resizes by four nullable float edges.
 */
using Valtenor.Geometry;

namespace Karta
{
    public interface IResizableTouchableMapElement : ITouchableMapElement
    {
        bool PreserveAspectRatio { get; }

        Bounds2 ElementViewBounds { get; }

        void MoveElement(IPointF2 anchorPoint, IPointF2 delta);

        void ResizeElement(float? minX, float? minY, float? maxX, float? maxY);
    }
}
