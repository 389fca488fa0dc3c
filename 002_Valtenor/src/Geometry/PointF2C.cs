/*
 * A mutable float point class implementing IPointF2. Arithmetic returns new PointF2 objects and
 * leaves this instance unchanged. Equality accepts any IPointF2, compares coordinates exactly, and
 * prints as "(1.5,2)" in invariant culture.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Valtenor.Geometry
{
	[Serializable]
	[DebuggerDisplay("({x},{y})")]
	public class PointF2C : IPointF2, IEquatable<IPointF2>
	{
		private float x;
		private float y;

		public PointF2C(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float X
		{
			[DebuggerStepThrough]
			get { return x; }
			[DebuggerStepThrough]
			set { x = value; }
		}

		public float Y
		{
			[DebuggerStepThrough]
			get { return y; }
			[DebuggerStepThrough]
			set { y = value; }
		}

        /// <summary>
        /// The result is a new PointF2, not a PointF2C, and neither operand is changed.
        /// </summary>
        public IPointF2 Add(IPointF2 point)
		{
			return new PointF2(x + point.X, y + point.Y);
		}

		public IPointF2 Subtract(IPointF2 point)
		{
			return new PointF2(x - point.X, y - point.Y);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			// Accepts any IPointF2 implementation, so a PointF2C equals a Vector2 that has the
			// same coordinates.
			IPointF2 point = obj as IPointF2;
			if (point == null)
				return false;
			// float.Equals treats NaN as equal to NaN, unlike ==, so two NaN points compare equal.
			return x.Equals(point.X) && y.Equals(point.Y);
		}

		public bool Equals(IPointF2 other)
		{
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
