/*
 * Converts a map paint document to an SVG document under generator settings and lists external
 * images used as key-value string pairs.
 */
using System.Collections.Generic;
using Karta.Painting.DocPainting;
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg
{
    public interface ISvgConverter
    {
        ISvgDocument ConvertToSvg(MapPaintDocument doc,
            SvgGeneratorSettings settings);

        IList<KeyValuePair<string, string>> ListExternalImagesUsed();
    }
}
