/*
 * An SVG circle with center CX, CY and radius R, all read-only SvgLength values.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgCircleElement : ISvgElement, ISvgStylable,
        ISvgTransformable, ISvgLocatable
    {
        SvgLength CX
        {
            get;
        }

        SvgLength CY
        {
            get;
        }

        SvgLength R
        {
            get;
        }
    }
}
