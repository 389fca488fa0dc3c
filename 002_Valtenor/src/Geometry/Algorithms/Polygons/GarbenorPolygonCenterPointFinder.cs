using System;
using System.Collections.Generic;

namespace Valtenor.Geometry.Algorithms.Polygons
{
	/// <summary>
	/// Finds a point inside a polygon to stand for it (e.g. for a label). The area centroid is
	/// used when it lies inside the polygon; otherwise (concave shapes such as a crescent) a few
	/// horizontal lines are laid across the polygon and the middle of the widest inside stretch is
	/// taken, which is always inside.
	/// </summary>
	public class GarbenorPolygonCenterPointFinder : IPolygonCenterPointFinder
	{
		/// <summary>
		/// How many horizontal scan lines are tried when the centroid lies outside.
		/// </summary>
		private const int ScanLinesCount = 9;

		public PointD2 FindCenterPoint(IPointD2List polygonPoints)
		{
			if (polygonPoints == null)
				throw new ArgumentNullException("polygonPoints");
			int count = polygonPoints.PointsCount;
			if (count == 0)
				throw new ArgumentException("The polygon has no points.", "polygonPoints");

			Bounds2 bounds = new Bounds2(polygonPoints);
			PointD2 centroid;
			if (count < 3 || !TryCalculateCentroid(polygonPoints, out centroid))
				return bounds.Center;

			if (IsInside(polygonPoints, centroid.X, centroid.Y))
				return centroid;

			// The centroid's own line first, then lines spread over the height.
			List<double> scanYs = new List<double> { centroid.Y };
			for (int i = 1; i <= ScanLinesCount; i++)
				scanYs.Add(bounds.MinY + bounds.DeltaY * i / (ScanLinesCount + 1));

			double bestWidth = -1;
			PointD2 best = bounds.Center;
			foreach (double y in scanYs)
			{
				List<double> crossings = FindCrossings(polygonPoints, y);
				for (int i = 0; i + 1 < crossings.Count; i += 2)
				{
					double width = crossings[i + 1] - crossings[i];
					if (width > bestWidth)
					{
						bestWidth = width;
						best = new PointD2((crossings[i] + crossings[i + 1]) / 2, y);
					}
				}
			}

			return best;
		}

		/// <summary>
		/// The area centroid of the ring (closed implicitly); false for a ring of no area.
		/// </summary>
		private static bool TryCalculateCentroid(IPointD2List points, out PointD2 centroid)
		{
			int count = points.PointsCount;
			// Coordinates are taken relative to the first point for precision.
			double x0 = points.GetX(0);
			double y0 = points.GetY(0);
			double area2 = 0;
			double cx = 0;
			double cy = 0;
			for (int i = 0; i < count; i++)
			{
				double xa = points.GetX(i) - x0;
				double ya = points.GetY(i) - y0;
				double xb = points.GetX((i + 1) % count) - x0;
				double yb = points.GetY((i + 1) % count) - y0;
				double cross = xa * yb - xb * ya;
				area2 += cross;
				cx += (xa + xb) * cross;
				cy += (ya + yb) * cross;
			}

			if (Math.Abs(area2) < 1e-300)
			{
				centroid = new PointD2();
				return false;
			}

			centroid = new PointD2(x0 + cx / (3 * area2), y0 + cy / (3 * area2));
			return true;
		}

		/// <summary>
		/// Even-odd rule.
		/// </summary>
		private static bool IsInside(IPointD2List points, double x, double y)
		{
			return FindCrossings(points, y).FindAll(crossX => crossX < x).Count % 2 == 1;
		}

		/// <summary>
		/// The sorted X coordinates where the horizontal line at y crosses the ring's edges (an
		/// edge counts when one end is above the line and the other at or below it).
		/// </summary>
		private static List<double> FindCrossings(IPointD2List points, double y)
		{
			int count = points.PointsCount;
			List<double> crossings = new List<double>();
			for (int i = 0; i < count; i++)
			{
				double xa, ya, xb, yb;
				points.GetPoint(i, out xa, out ya);
				points.GetPoint((i + 1) % count, out xb, out yb);
				if ((ya > y) != (yb > y))
					crossings.Add(xa + (y - ya) * (xb - xa) / (yb - ya));
			}
			crossings.Sort();
			return crossings;
		}
	}
}
