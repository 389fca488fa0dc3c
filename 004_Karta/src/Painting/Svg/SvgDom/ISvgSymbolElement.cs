namespace Karta.Painting.Svg.SvgDom
{
    /// <summary>
    /// SVG symbol: a container defined once (in defs) and drawn through use elements.
    /// </summary>
    public interface ISvgSymbolElement : ISvgElementContainer, ISvgStylable, ISvgElement
    {
    }
}
