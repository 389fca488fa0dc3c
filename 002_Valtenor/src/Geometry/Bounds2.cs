using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Valtenor.Geometry
{
	/// <summary>
	/// Mutable axis-aligned rectangle in double coordinates. A new instance made with the
	/// parameterless constructor is not set: it covers nothing until the first point or bounds
	/// is added with <see cref="ExtendToCover(double, double)"/> or <see cref="ExtendWith"/>.
	/// Methods that return a Bounds2 (Inflate, InflateBy, Offset, Union, Clone) return a new
	/// instance and leave this one unchanged.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{ToString()}")]
	public class Bounds2 : IEquatable<Bounds2>
	{
		private double minX;
		private double minY;
		private double maxX;
		private double maxY;
		private bool isSet;

		/// <summary>
		/// Creates bounds that are not set.
		/// </summary>
		public Bounds2()
		{
		}

		/// <summary>
		/// Creates set bounds with the corners as given; they are not normalized.
		/// </summary>
		public Bounds2(double minX, double minY, double maxX, double maxY)
		{
			this.minX = minX;
			this.minY = minY;
			this.maxX = maxX;
			this.maxY = maxY;
			isSet = true;
		}

		/// <summary>
		/// Creates set bounds of zero size around a single point.
		/// </summary>
		public Bounds2(double x, double y)
			: this(x, y, x, y)
		{
		}

		/// <summary>
		/// Creates bounds from two opposite corners in any order (the result is normalized).
		/// </summary>
		public Bounds2(IPointD2 corner1, IPointD2 corner2)
			: this(corner1.X, corner1.Y, corner2.X, corner2.Y)
		{
			Normalize();
		}

		/// <summary>
		/// Creates bounds from two opposite corners in any order (the result is normalized).
		/// </summary>
		public Bounds2(IPointF2 corner1, IPointF2 corner2)
			: this(corner1.X, corner1.Y, corner2.X, corner2.Y)
		{
			Normalize();
		}

		/// <summary>
		/// Copies the other bounds.
		/// </summary>
		public Bounds2(Bounds2 bounds)
		{
			if (bounds == null)
				throw new ArgumentNullException("bounds");
			minX = bounds.minX;
			minY = bounds.minY;
			maxX = bounds.maxX;
			maxY = bounds.maxY;
			isSet = bounds.isSet;
		}

		/// <summary>
		/// Creates the smallest bounds covering all the points; not set for an empty list.
		/// </summary>
		public Bounds2(IPointD2List points)
		{
			if (points == null)
				throw new ArgumentNullException("points");
			points.ForEachPoint((x, y) => ExtendToCover(x, y));
		}

		/// <summary>
		/// Creates the smallest bounds covering all the points; not set for an empty list.
		/// </summary>
		public Bounds2(IPointF2List points)
		{
			if (points == null)
				throw new ArgumentNullException("points");
			points.ForEachPoint((x, y) => ExtendToCover(x, y));
		}

		/// <summary>
		/// Creates the smallest bounds covering all the points; not set for an empty sequence.
		/// </summary>
		public Bounds2(IEnumerable<IPointF2> points)
		{
			if (points == null)
				throw new ArgumentNullException("points");
			foreach (IPointF2 point in points)
				ExtendToCover(point.X, point.Y);
		}

		/// <summary>
		/// Creates the smallest bounds covering all the points; not set for an empty sequence.
		/// </summary>
		public Bounds2(IEnumerable<IPointD2> points)
		{
			if (points == null)
				throw new ArgumentNullException("points");
			foreach (IPointD2 point in points)
				ExtendToCover(point.X, point.Y);
		}

		/// <summary>
		/// New set bounds at (0,0) of zero size (a new instance on each call, as bounds are mutable).
		/// </summary>
		public static Bounds2 Zero
		{
			get { return new Bounds2(0, 0, 0, 0); }
		}

		/// <summary>
		/// Bounds from the minimal corner and the size: FromXYWH(1, 2, 10, 5) is (1,2)-(11,7).
		/// </summary>
		public static Bounds2 FromXYWH(double x, double y, double width, double height)
		{
			return new Bounds2(x, y, x + width, y + height);
		}

		/// <summary>
		/// Parses the text written by <see cref="ToString"/>: four numbers minX, minY, maxX, maxY in
		/// the invariant culture, separated by commas or white space and optionally enclosed in
		/// parentheses. An empty text gives bounds that are not set.
		/// </summary>
		/// <exception cref="FormatException">The text does not hold exactly four numbers.</exception>
		public static Bounds2 Parse(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Trim().Length == 0)
				return new Bounds2();
			double[] numbers = GeometryUtils.ParseNumbers(value, 4);
			return new Bounds2(numbers[0], numbers[1], numbers[2], numbers[3]);
		}

		public double MinX
		{
			get { return minX; }
			set { minX = value; isSet = true; }
		}

		public double MinY
		{
			get { return minY; }
			set { minY = value; isSet = true; }
		}

		public double MaxX
		{
			get { return maxX; }
			set { maxX = value; isSet = true; }
		}

		public double MaxY
		{
			get { return maxY; }
			set { maxY = value; isSet = true; }
		}

		public double DeltaX
		{
			get { return maxX - minX; }
		}

		public double DeltaY
		{
			get { return maxY - minY; }
		}

		public PointD2 Center
		{
			get { return new PointD2((minX + maxX) / 2, (minY + maxY) / 2); }
		}

		public PointD2 MinPoint
		{
			get { return new PointD2(minX, minY); }
		}

		public PointD2 MaxPoint
		{
			get { return new PointD2(maxX, maxY); }
		}

		/// <summary>
		/// False until a corner, point or other set bounds has been given.
		/// </summary>
		public bool IsSet
		{
			get { return isSet; }
		}

		public void ExtendToCover(double x, double y)
		{
			if (!isSet)
			{
				minX = maxX = x;
				minY = maxY = y;
				isSet = true;
				return;
			}
			if (x < minX) minX = x;
			if (x > maxX) maxX = x;
			if (y < minY) minY = y;
			if (y > maxY) maxY = y;
		}

		public void ExtendToCover(IPointD2 point)
		{
			ExtendToCover(point.X, point.Y);
		}

		public void ExtendToCover(IPointF2 point)
		{
			ExtendToCover(point.X, point.Y);
		}

		/// <summary>
		/// Extends these bounds to cover the other bounds too; unset or null bounds change nothing.
		/// </summary>
		public void ExtendWith(Bounds2 bounds)
		{
			if (bounds == null || !bounds.isSet)
				return;
			ExtendToCover(bounds.minX, bounds.minY);
			ExtendToCover(bounds.maxX, bounds.maxY);
		}

		/// <summary>
		/// Inside includes the edges. Unset bounds contain nothing.
		/// </summary>
		public bool IsInside(double x, double y)
		{
			return isSet && x >= minX && x <= maxX && y >= minY && y <= maxY;
		}

		public bool IsInside(IPointD2 point)
		{
			return IsInside(point.X, point.Y);
		}

		/// <summary>
		/// True when the two rectangles overlap or touch. Unset bounds intersect nothing.
		/// </summary>
		public bool IntersectsWith(Bounds2 bounds)
		{
			if (bounds == null || !bounds.isSet)
				return false;
			return IntersectsWith(bounds.minX, bounds.minY, bounds.maxX, bounds.maxY);
		}

		/// <summary>
		/// True when these bounds overlap or touch the rectangle (minX, minY)-(maxX, maxY).
		/// </summary>
		public bool IntersectsWith(double otherMinX, double otherMinY, double otherMaxX, double otherMaxY)
		{
			if (!isSet)
				return false;
			return otherMinX <= maxX && otherMaxX >= minX && otherMinY <= maxY && otherMaxY >= minY;
		}

		/// <summary>
		/// Swaps the corner coordinates where needed so that MinX &lt;= MaxX and MinY &lt;= MaxY.
		/// </summary>
		public void Normalize()
		{
			if (minX > maxX)
			{
				double t = minX;
				minX = maxX;
				maxX = t;
			}
			if (minY > maxY)
			{
				double t = minY;
				minY = maxY;
				maxY = t;
			}
		}

		/// <summary>
		/// Scales the size by the factor around the center: InflateBy(1.1) makes the bounds 10%
		/// wider and higher.
		/// </summary>
		public Bounds2 InflateBy(double factor)
		{
			return InflateBy(factor, factor);
		}

		/// <summary>
		/// Scales the width by xFactor and the height by yFactor around the center.
		/// </summary>
		public Bounds2 InflateBy(double xFactor, double yFactor)
		{
			double cx = (minX + maxX) / 2;
			double cy = (minY + maxY) / 2;
			double halfWidth = DeltaX * xFactor / 2;
			double halfHeight = DeltaY * yFactor / 2;
			return new Bounds2(cx - halfWidth, cy - halfHeight, cx + halfWidth, cy + halfHeight);
		}

		/// <summary>
		/// Adds dx on the left and right and dy on the top and bottom; negative values shrink.
		/// </summary>
		public Bounds2 Inflate(double dx, double dy)
		{
			return Inflate(dx, dy, dx, dy);
		}

		/// <summary>
		/// Adds a margin on each side: left and right to the X extent, top to the minimal Y and
		/// bottom to the maximal Y (the view Y axis points down).
		/// </summary>
		public Bounds2 Inflate(double left, double top, double right, double bottom)
		{
			return new Bounds2(minX - left, minY - top, maxX + right, maxY + bottom);
		}

		/// <summary>
		/// Returns bounds covering both; when either is not set, a copy of the other.
		/// </summary>
		public Bounds2 Union(Bounds2 bounds)
		{
			Bounds2 result = new Bounds2(this);
			result.ExtendWith(bounds);
			return result;
		}

		/// <summary>
		/// Returns the bounds moved by the delta.
		/// </summary>
		public Bounds2 Offset(IPointF2 delta)
		{
			return new Bounds2(minX + delta.X, minY + delta.Y, maxX + delta.X, maxY + delta.Y);
		}

		/// <summary>
		/// Returns the bounds moved by the delta.
		/// </summary>
		public Bounds2 Offset(IPointD2 delta)
		{
			return new Bounds2(minX + delta.X, minY + delta.Y, maxX + delta.X, maxY + delta.Y);
		}

		public Bounds2 Clone()
		{
			return new Bounds2(this);
		}

		/// <summary>
		/// The bounds with each coordinate rounded to the nearest whole number.
		/// </summary>
		public Bounds2Int ToBounds2Int()
		{
			return new Bounds2Int(
				(int)Math.Round(minX), (int)Math.Round(minY), (int)Math.Round(maxX), (int)Math.Round(maxY));
		}

		public bool Equals(Bounds2 other)
		{
			if (ReferenceEquals(other, null))
				return false;
			if (!isSet || !other.isSet)
				return isSet == other.isSet;
			return minX.Equals(other.minX) && minY.Equals(other.minY)
				&& maxX.Equals(other.maxX) && maxY.Equals(other.maxY);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Bounds2);
		}

		public override int GetHashCode()
		{
			if (!isSet)
				return 0;
			unchecked
			{
				int hash = minX.GetHashCode();
				hash = hash * 397 ^ minY.GetHashCode();
				hash = hash * 397 ^ maxX.GetHashCode();
				hash = hash * 397 ^ maxY.GetHashCode();
				return hash;
			}
		}

		/// <summary>
		/// "minX,minY,maxX,maxY" in the invariant culture, read back by <see cref="Parse"/>; an
		/// empty string for bounds that are not set.
		/// </summary>
		public override string ToString()
		{
			if (!isSet)
				return string.Empty;
			return string.Format(
				CultureInfo.InvariantCulture,
				"{0},{1},{2},{3}",
				minX.ToString("R", CultureInfo.InvariantCulture),
				minY.ToString("R", CultureInfo.InvariantCulture),
				maxX.ToString("R", CultureInfo.InvariantCulture),
				maxY.ToString("R", CultureInfo.InvariantCulture));
		}
	}
}
