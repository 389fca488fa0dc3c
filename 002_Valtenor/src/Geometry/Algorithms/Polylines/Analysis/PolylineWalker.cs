/*
 * Tracks a position along a polyline as a distance from its start, kept as a segment index plus
 * the distance into that segment, using segment lengths and angles precomputed by
 * PolylineAnalysis. MoveTo scans from the first segment. MoveBy scans forward from the current
 * segment for positive steps and hands negative steps to MoveTo. The position properties index
 * segment data with the current segment, which the moves keep below the segment count.
 */
using System;

namespace Valtenor.Geometry.Algorithms.Polylines.Analysis {
	public class PolylineWalker : IPolylineWalker {
		private readonly PolylineAnalysis polylineAnalysis;
		private float currentOffset;
		private int currentSegment;
		private float currentOffsetWithinSegment;
		private float polylineLength;

		public PolylineWalker(PolylineAnalysis polylineAnalysis) {
			this.polylineAnalysis = polylineAnalysis;
			polylineLength = polylineAnalysis.PolylineLength;
		}

		public float CurrentAngle {
			get { return polylineAnalysis.SegmentAngles[currentSegment]; }
		}

		public float CurrentOffsetWithinSegment {
			get { return currentOffsetWithinSegment; }
		}

		public PointF2 CurrentPoint {
			get {
				float x1, y1, x2, y2;

				polylineAnalysis.Points.GetPoint(currentSegment, out x1, out y1);
				polylineAnalysis.Points.GetPoint(currentSegment + 1, out x2, out y2);

				// Interpolates linearly; e.g. with a segment of length 10 and an offset of 4 into
				// it, the point lies 0.4 of the way from the segment's start to its end.
				float normalizedOffsetInSegment = currentOffsetWithinSegment / polylineAnalysis.SegmentLengths[currentSegment];

				float pointX = (x2 - x1) * normalizedOffsetInSegment + x1;
				float pointY = (y2 - y1) * normalizedOffsetInSegment + y1;

				return new PointF2(pointX, pointY);
			}
		}

		public float CurrentOffset {
			get { return currentOffset; }
		}

		public int CurrentSegment {
			get { return currentSegment; }
		}

		public float LengthLeftOnSegment {
			get { return polylineAnalysis.SegmentLengths[currentSegment] - currentOffsetWithinSegment; }
		}

		public void MoveBy(float delta) {
			if (MathExt.IsZero(delta)) {
				return;
			}

			// Only the upper bound is checked here; a negative result is left to MoveTo, which
			// rejects offsets below zero.
			if (currentOffset + delta > polylineLength) {
				throw new ArgumentOutOfRangeException("delta");
			}

			var targetOffset = currentOffset + delta;

			// Rewinds to the start of the current segment so the loop can add whole segment
			// lengths from there.
			currentOffset -= currentOffsetWithinSegment;
			if (delta > 0) {
				while (currentSegment < polylineAnalysis.SegmentsCount) {
					currentOffset += polylineAnalysis.SegmentLengths[currentSegment];
					if (currentOffset >= targetOffset) {
						// E.g. with segments of length 5 and 5, a position 3 into segment 0 and a
						// delta of 4 (target 7): the rewind gives 0, segment 0 brings it to 5 < 7,
						// segment 1 brings it to 10 >= 7, so the walker lands in segment 1 at 7 -
						// 5 = 2.
						currentOffsetWithinSegment = (targetOffset - (currentOffset - polylineAnalysis.SegmentLengths[currentSegment]));
						currentOffset = targetOffset;
						return;
					}

					currentSegment++;
				}
			} else {
				MoveTo(targetOffset);
				return;
			}

			throw new InvalidOperationException("Bug in the algorithm");
		}

		public void MoveTo(float offset) {
			if (offset < 0f) {
				throw new ArgumentOutOfRangeException("offset");
			}
			if (offset > polylineLength) {
				throw new ArgumentOutOfRangeException("offset");
			}

			currentOffset = 0;
			currentSegment = 0;
			while (currentSegment < polylineAnalysis.SegmentsCount) {
				// Uses >=, so an offset exactly at a segment's end stays in that segment at its
				// full length; this keeps the polyline's total length on the last segment.
				if (currentOffset + polylineAnalysis.SegmentLengths[currentSegment] >= offset) {
					currentOffsetWithinSegment = offset - currentOffset;
					currentOffset = offset;
					return;
				}

				currentOffset += polylineAnalysis.SegmentLengths[currentSegment];
				currentSegment++;
			}

			throw new InvalidOperationException("Bug in the algorithm");
		}
	}
}
