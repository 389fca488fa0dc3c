namespace Karta.Painting.Svg.SvgDom
{
    /// <summary>
    /// Element that has a place of its own in the user coordinate system (shapes, images, text,
    /// use references); a marker, as in the SVG DOM.
    /// </summary>
    public interface ISvgLocatable
    {
    }
}
