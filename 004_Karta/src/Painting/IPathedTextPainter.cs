/*
 * Draws text along a polyline, given a start position, direction, compression, line offset,
 * horizontal alignment and a polyline analysis of the points.
 */
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;

namespace Karta.Painting
{
    public interface IPathedTextPainter
    {
        void DrawText(string text, IPointF2List points,
            float position, bool forwardDirection, float textCompression,
            float lineOffset, Alignment horizontalAlignment,
            IPolylineAnalysis polylineAnalysis);
    }
}
