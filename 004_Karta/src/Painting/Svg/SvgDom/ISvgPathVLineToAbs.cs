/*
 * Absolute vertical line segment giving only the target Y.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathVLineToAbs
    {
        double Y
        {
            get;
        }
    }
}
