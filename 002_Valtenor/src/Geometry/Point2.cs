/*
 * A mutable generic two-coordinate value type whose equality, hash and operators compare X and Y
 * with T.Equals. ToString uses invariant culture, so a point prints as "1.5,2" whatever the thread
 * culture.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Valtenor.Geometry
{
	[Serializable]
	public struct Point2<T> : ICloneable, IEquatable<Point2<T>>
	{
		private T x;
		private T y;

		public T Y
		{
			[DebuggerStepThrough]
			get { return y; }
			[DebuggerStepThrough]
			set { y = value; }
		}

		public T X
		{
			[DebuggerStepThrough]
			get { return x; }
			[DebuggerStepThrough]
			set { x = value; }
		}

		[DebuggerStepThrough]
		public Point2(T x, T y)
		{
			this.x = x;
			this.y = y;
		}

		#region ICloneable Members

		/// <summary>
		/// Returns a boxed copy of the struct, so the caller must cast the result back to
		/// Point2&lt;T&gt;.
		/// </summary>
		public object Clone()
		{
			return new Point2<T>
				{
					x = x,
					y = y
				};
		}

		#endregion

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1}", x, y);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Point2<T>))
				return false;
			Point2<T> lEntity = (Point2<T>) obj;
			return (x.Equals(lEntity.x) && y.Equals(lEntity.y));
		}

		public bool Equals(Point2<T> other)
		{
			return (x.Equals(other.x) && y.Equals(other.y));
		}

		public override int GetHashCode()
		{
			// The XOR makes the hash symmetric, so (1,2) and (2,1) share a hash. Equals still
			// tells them apart.
			return (x.GetHashCode() ^ y.GetHashCode());
		}

		public static bool operator ==(Point2<T> a, Point2<T> b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Point2<T> a, Point2<T> b)
		{
			return !(a.Equals(b));
		}
	}
}
