using Valtenor.Geometry;
using Valtenor.GpsLibrary.Gpx;
using Valtenor.MapProjections;

using Karta.MapControlling;

namespace Karta.DataSources.Gpx
{
    public partial class GpxTrackMapElement
    {
        /// <summary>
        /// The copy shares the track but starts with no cached view points.
        /// </summary>
        public IPaintableMapElement CloneElementForRendering ()
        {
            return new GpxTrackMapElement (ownerLayer, track);
        }

        /// <summary>
        /// Lists the track points of all segments in geographic coordinates (WGS 84); the caller
        /// projects them.
        /// </summary>
        public IPointD2List ListElementEdges (IMapProjectionSystem mapProjection)
        {
            var edges = new PointD2List ();
            foreach (ITrackSegment segment in track.Segments) {
                foreach (ITrackPoint point in segment.Points) {
                    edges.AddPoint ((IPointD2)point.Location);
                }
            }
            return edges;
        }

        /// <summary>
        /// Draws the highlight rectangle around the track's visible segments as they were
        /// projected by the last hit test; nothing is drawn when no segment was visible.
        /// </summary>
        public void Highlight (IDisplayHighlighter displayHighlighter)
        {
            if (viewPointsCache == null) {
                return;
            }

            var viewBounds = new Bounds2 ();
            for (var segmentIndex = 0; segmentIndex < track.Segments.Count; segmentIndex++) {
                if (viewPointsCache.IsSegmentVisible (segmentIndex)) {
                    viewBounds.ExtendWith (new Bounds2 (viewPointsCache.GetSegmentViewPoints (segmentIndex)));
                }
            }

            if (viewBounds.IsSet) {
                displayHighlighter.DrawHighlightRectangle ((int)viewBounds.MinX, (int)viewBounds.MinY,
                                                           (int)viewBounds.DeltaX, (int)viewBounds.DeltaY);
            }
        }

        public void Unhighlight (IDisplayHighlighter displayHighlighter)
        {
            displayHighlighter.ClearPreviousHighlightRectangle ();
        }
    }
}
