/*
 * Path segment for an absolute line to point X, Y.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathLineToAbs : ISvgPathSegment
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
