/*
 * A mutable generic three-coordinate value type, the 3D counterpart of Point2, with ToPoint2
 * dropping Z. Unlike Point2 it does not implement IEquatable, so == and != go through
 * Equals(object) and box the right operand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Valtenor.Geometry
{
	[Serializable]
	public struct Point3<T> : ICloneable
	{
		/// <summary>
		/// Never assigned in the shown code, so every coordinate of Empty keeps the default of T,
		/// for example 0 for numeric T.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		public static Point3<T> Empty;

		private T x;
		private T y;
		private T z;

		public T Y
		{
			get { return y; }
			set { y = value; }
		}

		public T X
		{
			get { return x; }
			set { x = value; }
		}

		public T Z
		{
			get { return z; }
			set { z = value; }
		}

		public Point3(T x, T y, T z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		#region ICloneable Members

		/// <summary>
		/// Creates copy of the structure.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return new Point3<T>
			{
				x = x,
				y = y,
				z = z
			};
		}

		#endregion

		/// <summary>
		/// Converts Point3<T> to Point2<T> by simply forgetting the Z component.
		/// </summary>
		/// <returns></returns>
		public Point2<T> ToPoint2()
		{
			return new Point2<T>(x,y);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Point3<T>))
				return false;
			Point3<T> lEntity = (Point3<T>)obj;
			return (x.Equals(lEntity.x) && y.Equals(lEntity.y) && z.Equals(lEntity.z));
		}

		public override int GetHashCode()
		{
			// XOR over all three hashes gives the same value for any ordering of the same
			// coordinates, such as (1,2,3) and (3,2,1). Equals still separates them.
			return (x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode());
		}

		public static bool operator ==(Point3<T> a, Point3<T> b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Point3<T> a, Point3<T> b)
		{
			return !(a.Equals(b));
		}
	}
}
