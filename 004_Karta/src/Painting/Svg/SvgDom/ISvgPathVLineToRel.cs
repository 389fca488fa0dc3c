/*
 * Relative vertical line segment with a settable offset DY.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathVLineToRel
    {
        double DY
        {
            get;
            set;
        }
    }
}
