/*
 * Relative horizontal line segment with a settable offset DX.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathHLineToRel
    {
        double DX
        {
            get;
            set;
        }
    }
}
