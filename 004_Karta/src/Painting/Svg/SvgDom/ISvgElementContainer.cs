/*
 * An SVG element holding an ordered list of children, appended or inserted at an index.
 */
using System.Collections.Generic;
using Karta.Painting.Svg.SvgXml;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgElementContainer : ISvgStylable, ISvgElement
    {
        IList<ISvgElement> Children
        {
            get;
        }

        void AddChildElement(ISvgElement child);

        void InsertChildElement(int index, ISvgElement child);
    }
}
