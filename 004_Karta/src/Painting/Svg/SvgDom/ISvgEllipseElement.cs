/*
 * A transformable SVG ellipse with center CX, CY and separate radii RX and RY, all SvgLength
 * values.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgEllipseElement : ISvgElement, ISvgStylable,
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

        SvgLength RX
        {
            get;
        }

        SvgLength RY
        {
            get;
        }
    }
}
