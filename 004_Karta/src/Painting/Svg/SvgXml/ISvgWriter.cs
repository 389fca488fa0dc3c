/*
 * Writes an SVG document to a file, optionally compressed.
 */
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg.SvgXml
{
    public interface ISvgWriter
    {
        void Write(ISvgDocument svgDocument, string fileName, bool compress);
    }
}
