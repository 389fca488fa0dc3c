/*
 * Path segment moving the current point to absolute X, Y.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathMoveToAbs : ISvgPathSegment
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
