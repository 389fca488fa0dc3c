/*
 * An SVG pattern container with settable pattern units and pattern content units strings.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPatternElement : ISvgElementContainer, ISvgStylable,
        ISvgElement
    {
        string PatternUnits
        {
            get;
            set;
        }

        string PatternContentUnits
        {
            get;
            set;
        }
    }
}
