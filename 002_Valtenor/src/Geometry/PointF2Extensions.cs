/*
 * Free arithmetic over the point interfaces: centroids, squared and plain distance, and tolerant
 * equality for IPointF2, plus addition, subtraction and float-to-double conversion between
 * IPointF2 and IPointD2.
 */
using System;

namespace Valtenor.Geometry
{
	public static class PointF2Extensions
	{
		public static PointD2 Add(this IPointD2 a, IPointD2 b)
		{
			return new PointD2(a.X + b.X, a.Y + b.Y);
		}

		public static IPointF2 Center(IPointF2 a, IPointF2 b)
		{
			return new PointF2((a.X + b.X)/2, (a.Y + b.Y)/2);
		}

		public static IPointF2 Center(IPointF2 a, IPointF2 b, IPointF2 c)
		{
			// Averages the three points, for example (0,0), (3,0), (0,3) gives (1,1).
			return new PointF2((a.X + b.X + c.X) / 3, (a.Y + b.Y + c.Y) / 3);
		}

		/// <summary>
		/// Skipping the square root keeps comparisons between distances cheap and keeps their
		/// order.
		/// </summary>
		public static float Distance2To(this IPointF2 a, IPointF2 b)
		{
			float dx = a.X - b.X;
			float dy = a.Y - b.Y;
			return dx*dx + dy*dy;
		}

		public static float DistanceTo(this IPointF2 a, IPointF2 b)
		{
			return (float) Math.Sqrt(Distance2To(a, b));
		}

		/// <summary>
		/// Uses the float AlmostEquals, which scales the tolerance by magnitude, so 0 never equals
		/// a nonzero value. Instance syntax a.Equals(b) binds to object.Equals, so this method runs
		/// only when called as PointF2Extensions.Equals(a, b).
		/// </summary>
		public static bool Equals(this IPointF2 a, IPointF2 b)
		{
			return MathExt.AlmostEquals(a.X, b.X) && MathExt.AlmostEquals(a.Y, b.Y);
		}

		public static PointD2 Subtract(this IPointD2 a, IPointD2 b)
		{
			return new PointD2(a.X - b.X, a.Y - b.Y);
		}

		public static IPointD2 ToD2(this IPointF2 p)
		{
			return new PointD2(p.X, p.Y);
		}
	}
}
