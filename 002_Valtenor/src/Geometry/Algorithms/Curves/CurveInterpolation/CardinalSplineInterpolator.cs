using System;

namespace Valtenor.Geometry.Algorithms.Curves.CurveInterpolation
{
	/// <summary>
	/// Smooths a polyline into a cardinal spline through all its points. The tension follows the
	/// GDI+ convention (0 gives straight segments, 0.5 a Catmull-Rom spline, higher values rounder
	/// curves); each segment is divided into steps no longer than Smoothness view units.
	/// Closed polylines are smoothed across their closing point too.
	/// </summary>
	public class CardinalSplineInterpolator : ICurveInterpolator
	{
		/// <summary>
		/// An upper limit of interpolated steps per segment, against degenerate parameters.
		/// </summary>
		private const int MaxStepsPerSegment = 1000;

		/// <summary>
		/// Returns null for fewer than two points and for polylines lying wholly outside the
		/// parameters' ViewBounds (when those are set); such lines need not be drawn.
		/// </summary>
		public LineStringInfo InterpolateCurve(IPointF2List points, CurveInterpolationParameters parameters)
		{
			if (points == null)
				throw new ArgumentNullException("points");
			if (parameters == null)
				throw new ArgumentNullException("parameters");

			int count = points.PointsCount;
			if (count < 2)
				return null;

			if (parameters.ViewBounds != null && parameters.ViewBounds.IsSet
				&& !parameters.ViewBounds.IntersectsWith(new Bounds2(points)))
			{
				return null;
			}

			if (count == 2)
				return new LineStringInfo(new PointF2Array(points));

			bool closed = count > 3 && points.IsClosed;
			// A closed ring repeats its first point at the end; the neighbours wrap around it.
			int ringCount = closed ? count - 1 : count;
			float tension = parameters.Tension;
			float maxStep = parameters.Smoothness > 0 ? parameters.Smoothness : 1f;

			LineStringInfo result = new LineStringInfo(count * 4);
			result.AddPoint(points.GetPointF2(0));
			for (int i = 0; i < count - 1; i++)
			{
				IPointF2 p1 = points.GetPointF2(i);
				IPointF2 p2 = points.GetPointF2(i + 1);
				IPointF2 p0 = Neighbour(points, i - 1, closed, ringCount, p1);
				IPointF2 p3 = Neighbour(points, i + 2, closed, ringCount, p2);

				// Hermite tangents of the cardinal spline.
				float m1x = tension * (p2.X - p0.X);
				float m1y = tension * (p2.Y - p0.Y);
				float m2x = tension * (p3.X - p1.X);
				float m2y = tension * (p3.Y - p1.Y);

				float length = p1.DistanceTo(p2);
				int steps = (int)Math.Min(MaxStepsPerSegment, Math.Max(1, Math.Ceiling(length / maxStep)));
				for (int s = 1; s < steps; s++)
				{
					float t = (float)s / steps;
					float t2 = t * t;
					float t3 = t2 * t;
					float h00 = 2 * t3 - 3 * t2 + 1;
					float h10 = t3 - 2 * t2 + t;
					float h01 = -2 * t3 + 3 * t2;
					float h11 = t3 - t2;
					result.AddPoint(new PointF2(
						h00 * p1.X + h10 * m1x + h01 * p2.X + h11 * m2x,
						h00 * p1.Y + h10 * m1y + h01 * p2.Y + h11 * m2y));
				}
				result.AddPoint(p2);
			}

			return result;
		}

		private static IPointF2 Neighbour(IPointF2List points, int index, bool closed, int ringCount, IPointF2 endPoint)
		{
			if (index >= 0 && index < points.PointsCount)
				return points.GetPointF2(index);
			if (!closed)
				return endPoint;
			return points.GetPointF2(((index % ringCount) + ringCount) % ringCount);
		}
	}
}
