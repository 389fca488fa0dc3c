/*
 * A float 2D vector that also serves as an IPointF2. No member changes x or y after construction,
 * and every operation returns a new object. It provides addition, subtraction, scaling, dot
 * product, length, normalization, perpendicular and rotation, which Ray builds on.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Valtenor.Geometry
{
	[DebuggerDisplay("({x},{y})")]
	public class Vector2 : IPointF2, IEquatable<IPointF2>
	{
		private float x;
		private float y;

		public Vector2(IPointF2 point1)
		{
			this.x = point1.X;
			this.y = point1.Y;
		}

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		#region IPointF2 Members

		/// <summary>
		/// With a plain IPointF2 the result is a PointF2, while the Vector2 overload returns a
		/// Vector2. Which one runs depends on the argument's compile-time type.
		/// </summary>
		public IPointF2 Add(IPointF2 point)
		{
			return new PointF2(x + point.X, y + point.Y);
		}

		public IPointF2 Subtract(IPointF2 point)
		{
			return new PointF2(x - point.X, y - point.Y);
		}

		#endregion

		public Vector2 Inverted
		{
			get { return new Vector2(-x, -y); }
		}

		public float Length
		{
			get { return (float) Math.Sqrt(x*x + y*y); }
		}

		public float X
		{
			get { return x; }
		}

		public float Y
		{
			get { return y; }
		}

		public Vector2 Add(Vector2 other)
		{
			return new Vector2(x + other.x, y + other.y);
		}

		public Vector2 Subtract(Vector2 other)
		{
			return new Vector2(x - other.x, y - other.y);
		}

		public Vector2 Multiply(float value)
		{
			return new Vector2(x*value, y*value);
		}

		/// <summary>
		/// This is the dot product, not a scaling. For example, (1,2)·(3,4) gives 11.
		/// </summary>
		public float Multiply(Vector2 other)
		{
			return x*other.x + y*other.y;
		}

		public float Multiply(IPointF2 other)
		{
			return x*other.X + y*other.Y;
		}

		public Vector2 Normalize()
		{
			// A zero-length vector gives 1/0, which is infinity, and 0 times infinity turns both
			// components into NaN.
			return Multiply(1/Length);
		}

		public Vector2 Orthogonal(float sign)
		{
			// (-y, x) is the vector turned 90° counterclockwise in y-up axes. A negative sign
			// flips it and a zero sign gives (0,0).
			return new Vector2(-y, x).Multiply(Math.Sign(sign));
		}

		public Vector2 Rotate(float angle)
		{
			double cosA = Math.Cos(angle);
			double sinA = Math.Sin(angle);
			// Rotates clockwise in y-up axes by angle radians. For example, (1,0) turned by π/2
			// gives about (0,-1).
			return new Vector2((float) (x*cosA + y*sinA), (float) (-x*sinA + y*cosA));
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			IPointF2 objectAsIPointF2 = obj as IPointF2;
			if (objectAsIPointF2 == null)
				return false;
			return x.Equals(objectAsIPointF2.X) && y.Equals(objectAsIPointF2.Y);
		}

		public bool Equals(IPointF2 other)
		{
			// Matches any IPointF2 by exact float comparison, so a Vector2 and a PointF2C with the
			// same coordinates are equal.
			return x.Equals(other.X) && y.Equals(other.Y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0},{1})", x, y);
		}
	}
}
