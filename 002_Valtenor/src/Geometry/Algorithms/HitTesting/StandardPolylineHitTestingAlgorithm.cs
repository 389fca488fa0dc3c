/*
 * Tests a point against a polyline in one pass over its points. Each vertex closer than the
 * maximum distance becomes a hit, and the distance to each segment updates the minimum squared
 * distance. Hits are returned sorted nearest first.
 */
using System;

namespace Valtenor.Geometry.Algorithms.HitTesting {
	public class StandardPolylineHitTestingAlgorithm : IPolylineHitTestingAlgorithm {
		public HitTestingResult HitTest(IPointF2List polylinePoints, float testPointX, float testPointY, float maxDistance) {
			var result = new HitTestingResult();

			// Squared distances are compared instead of distances; e.g. maxDistance 3 gives 9, so
			// a vertex at squared distance 8 hits and one at 9 does not.
			float squareMaxDistance = maxDistance * maxDistance;

			polylinePoints.ForEachPoint((i, x, y) => {
				// The last point starts no segment, so only points before it are paired with their
				// successor.
				if (i < polylinePoints.PointsCount - 1) {
					float x2, y2;
					polylinePoints.GetPoint(i + 1, out x2, out y2);
					float squareLineDistance = HitTestPolylineSegment(x, y, x2, y2, testPointX, testPointY);
					if (squareLineDistance < result.MinSquareDistanceToPolyline) {
						result.MinSquareDistanceToPolyline = squareLineDistance;
					}
				}

				float squarePointDistance = HitTestPolylinePoint(x, y, testPointX, testPointY);
				if (squarePointDistance < squareMaxDistance) {
					result.HitPoints.Add(new HitPoint(i, squarePointDistance));
				}
			});

			result.SortHitPointsByDistance();

			return result;
		}

		private static float HitTestPolylinePoint(float x, float y, float testPointX, float testPointY) {
			return (x - testPointX) * (x - testPointX)
			       + (y - testPointY) * (y - testPointY);
		}

		private static float HitTestPolylineSegment(float x1, float y1, float x2, float y2, float testPointX, float testPointY) {
			// Coordinates are rounded to whole numbers before the segment test, so the segment
			// minimum is measured on whole-number coordinates, while vertex hits use the exact
			// values.
			SquareDistanceToSegmentResult tResult = GeometryUtils.SquareDistanceToSegment(
				(float) (int) Math.Round(x1),
				(float) (int) Math.Round(y1),
				(float) (int) Math.Round(x2),
				(float) (int) Math.Round(y2),
				(float) (int) Math.Round(testPointX),
				(float) (int) Math.Round(testPointY));
			return tResult.SquareDistance;
		}
	}
}
