/*
 * Relative move segment whose values are named X and Y.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathMoveToRel : ISvgPathSegment
    {
        double X
        {
            get;
        }

        double Y
        {
            get;
        }
    }
}
