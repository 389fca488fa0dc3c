namespace Karta.Painting.Svg.SvgDom
{
    /// <summary>
    /// SVG defs: holds elements that are only drawn when referenced.
    /// </summary>
    public interface ISvgDefsElement : ISvgElementContainer, ISvgStylable, ISvgElement
    {
    }
}
