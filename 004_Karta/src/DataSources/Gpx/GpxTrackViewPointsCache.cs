/*
 * Holds the projected view points of a track's visible segments, keyed by segment index; a segment
 * counts as visible exactly when it has an entry.
 */
using System;
using System.Collections.Generic;

using Valtenor.Geometry;

namespace Karta.DataSources.Gpx
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ViewPoints")]
    public class GpxTrackViewPointsCache
    {
        private Dictionary<int, IPointF2List> viewPointsBySegment;

        public GpxTrackViewPointsCache ()
        {
            viewPointsBySegment = new Dictionary<int, IPointF2List> ();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ViewPoints")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "viewPoints")]
        public void AddSegmentViewPoints (int segmentIndex, IPointF2List viewPoints)
        {
            if (viewPoints == null) {
                throw new ArgumentNullException ("viewPoints");
            }
            // Dictionary.Add throws ArgumentException if the same segment index is added twice, so
            // each cache is filled once per segment.
            viewPointsBySegment.Add (segmentIndex, viewPoints);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ViewPoints")]
        public IPointF2List GetSegmentViewPoints (int segmentIndex)
        {
            // The indexer throws KeyNotFoundException for a segment without an entry, so callers
            // check IsSegmentVisible first.
            return viewPointsBySegment[segmentIndex];
        }

        public bool IsSegmentVisible (int segmentIndex)
        {
            return viewPointsBySegment.ContainsKey (segmentIndex);
        }
    }
}
