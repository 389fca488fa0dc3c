/*
 * Base for SVG elements: an id, owning svg element, viewport rectangle, settable clip path
 * reference, and computed bounds.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgElement
    {
        string Id
        {
            get;
        }

        ISvgSvgElement Owner
        {
            get;
        }

        ISvgRectElement Viewport
        {
            get;
        }

        string ClipPath
        {
            get;
            set;
        }

        Bounds2 CalculateBounds();
    }
}
