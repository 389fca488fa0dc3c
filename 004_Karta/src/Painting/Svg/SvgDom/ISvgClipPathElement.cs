/*
 * An SVG clipPath container whose ClipPathUnits string can be read and set.
 */
using Karta.Painting.Svg.SvgXml;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgClipPathElement : ISvgElementContainer, ISvgStylable, ISvgElement
    {
        string ClipPathUnits
        {
            get;
            set;
        }
    }
}
