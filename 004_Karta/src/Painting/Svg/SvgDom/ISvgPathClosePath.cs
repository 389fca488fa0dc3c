namespace Karta.Painting.Svg.SvgDom
{
    /// <summary>
    /// Path segment that closes the current subpath ('Z').
    /// </summary>
    public interface ISvgPathClosePath : ISvgPathSegment
    {
    }
}
