/*
 * An SVG document reached through its root svg element.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgDocument
    {
        ISvgSvgElement RootElement
        {
            get;
        }
    }
}
