#region Using Directives

using System.Diagnostics.CodeAnalysis;
using System.Globalization;

#endregion

#region Coding Conventions (see CodingConventions.txt)

// 1. Use "#define CODE_ANALYSIS" in Debug mode on developement workstations
// 3. Use var when type can be determined during compilation
// 4. Don't declare protected fields in public class - use properties instead
// 6. If migrating old code, comment-out "#define CODE_ANALYSIS" until all warnings are corrected.
// 7. Every DLL should have its own warning/error numbers

#endregion

namespace Valtenor.Geometry
{
	/// <summary>
	/// A single-precision line in 2-dimensional Cartesian coordinates.
	/// </summary>
	public class LineF2 : ILineF2
	{
		/// <summary>
		/// The given point instances are kept as passed, not copied.
		/// </summary>
		private readonly IPointF2 p1;
		private readonly IPointF2 p2;

		/// <summary>
		/// Initializes a new instance of the <see cref="LineF2"/> class.
		/// </summary>
		/// <param name="p1">The first point of the line.</param>
		/// <param name="p2">The second point of the line.</param>
		public LineF2(IPointF2 p1, IPointF2 p2)
		{
			this.p1 = p1;
			this.p2 = p2;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LineF2"/> class.
		/// </summary>
		/// <param name="x1">The X coordinate of the first point of the line, or P1.</param>
		/// <param name="y1">The Y coordinate of the first point of the line, or P1.</param>
		/// <param name="x2">The X coordinate of the second point of the line, or P2.</param>
		/// <param name="y2">The Y coordinate of the second point of the line, or P2.</param>
		public LineF2(float x1, float y1, float x2, float y2)
		{
			p1 = new PointF2(x1, y1);
			p2 = new PointF2(x2, y2);
		}

		/// <summary>
		/// The first point of the line.
		/// </summary>
		public IPointF2 P1
		{
			get { return p1; }
		}

		/// <summary>
		/// The second point of the line.
		/// </summary>
		public IPointF2 P2
		{
			get { return p2; }
		}

		/// <summary>
		/// Difference between X coordinates.
		/// </summary>
		public float DX
		{
			// The sign follows the direction from P1 to P2. For example, P1 (1,1) and P2 (4,5)
			// give DX 3 and DY 4, and swapping the points negates both.
			get { return p2.X - p1.X; }
		}

		/// <summary>
		/// Difference between Y coordinates.
		/// </summary>
		public float DY
		{
			get { return p2.Y - p1.Y; }
		}

		/// <summary>
		/// The length of the line.
		/// </summary>
		public float Length
		{
			get { return p1.Distance2To(p2); }
		}

		/// <summary>
		/// Gets the intersection point of this line segment with the specified line segment.
		/// </summary>
		/// <param name="line">The line.</param>
		public IPointF2 IntersectWith(ILineF2 line)
		{
			// This segment is passed first and the other second, each as P1 then P2.
			return GeometryUtils.SegmentsIntersection(p1.X, p1.Y, p2.X, p2.Y,
													  line.P1.X, line.P1.Y, line.P2.X, line.P2.Y);
		}

		/// <summary>
		/// Converts the line segment into a ray starting at P1 and going towards P2.
		/// </summary>
		public Ray ToRay()
		{
			// The direction follows the P1-to-P2 order. ToRayInverted passes the same points in
			// the opposite order.
			return Ray.FromPoints(p1, p2);
		}

		/// <summary>
		/// Converts the line segment into a ray starting at P2 and going towards P1.
		/// </summary>
		public Ray ToRayInverted()
		{
			return Ray.FromPoints(p2, p1);
		}

		/// <summary>
		/// A "P1-P2" string.
		/// </summary>
		public override string ToString()
		{
			// The invariant culture keeps the separator text the same on every machine.
			return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", p1, p2);
		}
	}
}
