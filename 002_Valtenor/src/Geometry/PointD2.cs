using System;
using System.Diagnostics;
using System.Globalization;

namespace Valtenor.Geometry
{
	/// <summary>
	/// A point in double coordinates. It is a value type, so it can be held as PointD2? and
	/// changing X or Y on a copy does not affect the original.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("({x},{y})")]
	public struct PointD2 : IPointD2, IEquatable<PointD2>
	{
		private double x;
		private double y;

		public PointD2(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public PointD2(IPointD2 point)
		{
			x = point.X;
			y = point.Y;
		}

		public PointD2(IPointF2 point)
		{
			x = point.X;
			y = point.Y;
		}

		public double X
		{
			[DebuggerStepThrough]
			get { return x; }
			[DebuggerStepThrough]
			set { x = value; }
		}

		public double Y
		{
			[DebuggerStepThrough]
			get { return y; }
			[DebuggerStepThrough]
			set { y = value; }
		}

		/// <summary>
		/// Parses the text written by <see cref="ToString"/>: two numbers in the invariant culture,
		/// separated by a comma or white space and optionally enclosed in parentheses, such as
		/// "15.5,46.1" or "(15.5, 46.1)".
		/// </summary>
		/// <exception cref="FormatException">The text does not hold exactly two numbers.</exception>
		public static PointD2 Parse(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			double[] numbers = GeometryUtils.ParseNumbers(value, 2);
			return new PointD2(numbers[0], numbers[1]);
		}

		public bool Equals(PointD2 other)
		{
			return x.Equals(other.x) && y.Equals(other.y);
		}

		public override bool Equals(object obj)
		{
			if (obj is PointD2)
				return Equals((PointD2)obj);
			IPointD2 point = obj as IPointD2;
			if (point == null)
				return false;
			return x.Equals(point.X) && y.Equals(point.Y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() * 397);
		}

		public static bool operator ==(PointD2 a, PointD2 b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(PointD2 a, PointD2 b)
		{
			return !a.Equals(b);
		}

		public static PointD2 operator +(PointD2 a, PointD2 b)
		{
			return new PointD2(a.x + b.x, a.y + b.y);
		}

		public static PointD2 operator -(PointD2 a, PointD2 b)
		{
			return new PointD2(a.x - b.x, a.y - b.y);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1}", x.ToString("R", CultureInfo.InvariantCulture), y.ToString("R", CultureInfo.InvariantCulture));
		}
	}
}
