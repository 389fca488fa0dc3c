namespace Karta.Painting.Svg.SvgDom
{
    /// <summary>
    /// SVG title element.
    /// </summary>
    public interface ISvgTitleElement : ISvgElement, ISvgStylable
    {
        string Text
        {
            get;
            set;
        }
    }
}
