namespace Karta.Painting.Svg.SvgDom
{
    /// <summary>
    /// The svg element: the root container of a document; its viewport gives the canvas size.
    /// </summary>
    public interface ISvgSvgElement : ISvgElementContainer, ISvgStylable, ISvgElement
    {
    }
}
