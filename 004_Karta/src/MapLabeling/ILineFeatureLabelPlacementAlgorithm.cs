/*
 * Contract for placing a text label along a line feature. SetTypeface and SetRenderingProperties
 * supply the styling, and PlaceSingleLabel takes the text and polyline points, returning one label
 * plus a polyline analysis.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.Geometry.MapLabeling.LineFeatureLinePlacement;
using Karta.RenderingRules;

namespace Karta.MapLabeling
{
    public interface ILineFeatureLabelPlacementAlgorithm
    {
        void SetTypeface(PaintStyling style);

        void SetRenderingProperties(RenderingPropertiesDictionary renderingProperties);

        /// <summary>
        /// The attribute silences the code-analysis rule against out parameters for the parameter
        /// at index 2, the analysis output.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        LineFeatureLabel PlaceSingleLabel(string text, IPointF2List polylinePoints,
            out IPolylineAnalysis polylineAnalysis);
    }
}
