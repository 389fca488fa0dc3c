/*
 * Absolute horizontal line segment giving only the target X.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathHLineToAbs
    {
        double X
        {
            get;
        }
    }
}
