/*
 * Optimizes an SVG document passed in, returning nothing.
 */
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg
{
    public interface ISvgDocumentOptimizer
    {
        void OptimizeSvgDocument(ISvgDocument doc);
    }
}
