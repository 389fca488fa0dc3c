/*
 * Path segment for a line by offsets DX, DY.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathLineToRel : ISvgPathSegment
    {
        double DX
        {
            get;
        }

        double DY
        {
            get;
        }
    }
}
