/*
 * An SVG group that may act as a layer with a label.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgGElement : ISvgElementContainer, ISvgStylable, ISvgElement
    {
        bool IsLayer
        {
            get;
        }

        string LayerLabel
        {
            get;
        }
    }
}
