/*
 * An SVG desc element holding settable description text.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgDescElement : ISvgElement, ISvgStylable
    {
        string Text
        {
            get;
            set;
        }
    }
}
