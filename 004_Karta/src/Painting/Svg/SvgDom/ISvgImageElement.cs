/*
 * An SVG image element referring to its source through Href.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgImageElement : ISvgElement, ISvgStylable,
        ISvgTransformable, ISvgLocatable
    {
        string Href
        {
            get;
        }
    }
}
