/*
 * Styling part of an SVG element: a class name, a settable CSS style declaration, and settable
 * title and desc child elements.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgStylable : ISvgElement
    {
        string ClassName
        {
            get;
        }

        ICssStyleDeclaration Style
        {
            get;
            set;
        }

        ISvgTitleElement Title
        {
            get;
            set;
        }

        ISvgDescElement Description
        {
            get;
            set;
        }
    }
}
