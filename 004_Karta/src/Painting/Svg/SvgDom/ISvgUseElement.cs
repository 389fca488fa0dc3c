/*
 * An SVG use element referencing other content through Href.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgUseElement : ISvgElement, ISvgStylable, ISvgTransformable,
        ISvgLocatable
    {
        string Href
        {
            get;
        }
    }
}
