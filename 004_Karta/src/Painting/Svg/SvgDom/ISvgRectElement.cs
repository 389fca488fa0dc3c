/*
 * A deep-cloneable SVG rectangle whose X, Y, Width and Height are settable SvgLength values;
 * ISvgElement exposes one as an element's viewport.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgRectElement : ISvgStylable, ISvgElement, Valtenor.Common.IDeepCloneable
    {
        SvgLength X
        {
            get;
            set;
        }

        SvgLength Y
        {
            get;
            set;
        }

        SvgLength Width
        {
            get;
            set;
        }

        SvgLength Height
        {
            get;
            set;
        }
    }
}
