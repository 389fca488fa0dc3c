/*
 * Kinds of SVG path segment: arcs, closing, lines, horizontal and vertical lines, and absolute
 * moves.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public enum SvgPathSegmentType
    {
        ArcAbs,

        ClosePath,

        LineToAbs,

        LineToRel,

        HLineToAbs,

        HLineToRel,

        VLineToAbs,

        VLineToRel,

        MoveToAbs,
    }
}
