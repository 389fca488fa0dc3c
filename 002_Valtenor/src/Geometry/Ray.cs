/*
 * A 2D ray with origin P0 and direction D, both held as Vector2. It builds parallel, orthogonal,
 * rotated and inverted rays, points along the ray, line intersections, and perpendicular distance
 * to the ray's supporting line.
 */
using System.Globalization;

namespace Valtenor.Geometry
{
	public class Ray
	{
		private Vector2 d;
		private Vector2 p0;

		/// <summary>
		/// The direction is normalized, so the offset passed to CalculatePointAt is a distance
		/// along the ray. Two identical points give a zero vector, and normalizing it yields NaN
		/// components.
		/// </summary>
		public static Ray FromPoints(IPointF2 point1, IPointF2 point2)
		{
			Vector2 vector = new Vector2(point1);
			Vector2 direction = new Vector2(point2.X - point1.X, point2.Y - point1.Y).Normalize();
			return new Ray(vector, direction);
		}

		// Vector is handled by reference !!!
		public static Ray FromVectors(Vector2 p0, Vector2 d)
		{
			return new Ray(p0, d);
		}

		protected Ray(Vector2 p0, Vector2 d)
		{
			this.p0 = p0;
			this.d = d;
		}

		public Vector2 P0
		{
			get { return p0; }
		}

		public Vector2 D
		{
			get { return d; }
		}


		/// <summary>
		/// Ray with inverted direction
		/// </summary>
		public Ray Inverted
		{
			// Copies the origin so that the new ray does not share p0 with this one.
			get { return FromVectors(new Vector2(p0), d.Inverted); }
		}

		/// <summary>
		/// Unlike the other overload, this passes the same p0 object, so the new ray shares the
		/// origin with this ray. A sign of 0 gives a zero direction, because Orthogonal multiplies
		/// by Math.Sign(sign).
		/// </summary>
		public Ray ConstructOrthogonalRay(float sign)
		{
			return FromVectors(p0, d.Orthogonal(sign));
		}

		public Ray ConstructOrthogonalRay(IPointF2 atPoint, float sign)
		{
			return FromVectors(new Vector2(atPoint), d.Orthogonal(sign));
		}

		public Ray ConstructParallelRay(IPointF2 startingPoint)
		{
			return FromVectors(new Vector2(startingPoint), d);
		}

		/// <summary>
		/// The angle is in radians, and Vector2.Rotate turns clockwise in y-up axes.
		/// </summary>
		public Ray ConstructRotatedRay(float angle)
		{
			return FromVectors(new Vector2(P0), d.Rotate(angle));
		}

		public IPointF2 CalculatePointAt(float offsetFromStartingPoint)
		{
			// Returns p0 + d·t. With a unit direction, t is the distance from p0, and a negative t
			// lies behind the origin.
			return new PointF2(p0.X + d.X*offsetFromStartingPoint, p0.Y + d.Y*offsetFromStartingPoint);
		}

		public IPointF2 FindIntersectionWithNonparallelRay(Ray other)
		{
			// dd is the 2D cross product of the two directions. It is 0 for parallel rays, and
			// then the float division gives infinity or NaN instead of throwing.
			float dd = d.X*other.d.Y - d.Y*other.d.X;
			// Solves p0 + t·d = q0 + s·e for t. For example, p0=(0,0) and d=(1,0) with q0=(2,-1)
			// and e=(0,1) give dd=1 and t=2, so the intersection is (2,0).
			float intersectionRatio = ((p0.Y - other.p0.Y)*other.d.X - (p0.X - other.p0.X)*other.d.Y)/dd;
			return CalculatePointAt(intersectionRatio);
		}

		public float DistanceTo(IPointF2 point)
		{
			// Projects the point onto the infinite line, not clamped at p0, so points behind the
			// origin are measured to the extended line. For p0=(0,0), d=(2,0) and point (3,4), the
			// ratio is 6/4=1.5, the foot is (3,0) and the distance is 4.
			float ratio = (d.Multiply(point.Subtract(p0)))/(d.Multiply(d));
			return PointF2Extensions.DistanceTo(point, CalculatePointAt(ratio));
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}->{1}", p0, d);
		}
	}
}
