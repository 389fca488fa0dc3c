/*
 * Simplifies a polyline with Douglas-Peucker. Each point starts with a keep flag set to true, and
 * SimplifySection recursively clears the flags of points lying within tolerance of the chord
 * between two kept points. Flagged points are then copied out in their original order. The first
 * and last points are never cleared.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Algorithms.Polylines.Simplification {
	public class DouglasPeuckerLineSimplifier {
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public IPointF2List SimplifyPolyline(IPointF2List points, double distanceTolerance) {
			int pointsCount = points.PointsCount;
			var usePoints = new bool[pointsCount];
			for (int i = 0; i < pointsCount; i++) {
				usePoints[i] = true;
			}
			// The tolerance is squared once so it can be compared with squared segment distances.
			SimplifySection(points, 0, pointsCount - 1, usePoints, distanceTolerance * distanceTolerance);

			var simplifiedPoints = new PointF2List(pointsCount);
			points.ForEachPoint((i, x, y) => {
				if (usePoints[i]) {
					simplifiedPoints.AddPoint(x, y);
				}
			});

			return simplifiedPoints;
		}

		private static void SimplifySection(IPointF2List points, int i, int j, bool[] usePoints, double squareDistanceTolerance) {
			// Adjacent indices leave no inner point to test.
			if (i + 1 == j) {
				return;
			}

			float segmentX1, segmentY1;
			points.GetPoint(i, out segmentX1, out segmentY1);

			float segmentX2, segmentY2;
			points.GetPoint(j, out segmentX2, out segmentY2);

			double maxDistance = double.MinValue;
			int maxDistanceIndex = i;

			for (int k = i + 1; k < j; k++) {
				float x, y;
				points.GetPoint(k, out x, out y);
				SquareDistanceToSegmentResult t = GeometryUtils.SquareDistanceToSegment(
					segmentX1, segmentY1,
					segmentX2, segmentY2,
					x, y);

				if (t.SquareDistance > maxDistance) {
					maxDistance = t.SquareDistance;
					maxDistanceIndex = k;
				}
			}

			// If even the farthest inner point is within tolerance, all inner points are dropped;
			// otherwise the section splits at the farthest point, which stays kept. E.g. a
			// tolerance of 1 (squared 1) and a farthest point at squared distance 4 split the
			// section there.
			if (maxDistance <= squareDistanceTolerance) {
				for (int k = i + 1; k < j; k++) {
					usePoints[k] = false;
				}
				return;
			}

			SimplifySection(points, i, maxDistanceIndex, usePoints, squareDistanceTolerance);
			SimplifySection(points, maxDistanceIndex, j, usePoints, squareDistanceTolerance);
		}
	}
}
