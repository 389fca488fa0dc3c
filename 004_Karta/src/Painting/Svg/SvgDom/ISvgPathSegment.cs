/*
 * Base for path segments: a segment type and computed bounds.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathSegment
    {
        SvgPathSegmentType SegmentType
        {
            get;
        }

        Bounds2 CalculateBounds();
    }
}
