using System;
using System.Globalization;

namespace Valtenor.Geometry
{
	/// <summary>
	/// Axis-aligned rectangle in whole numbers (pixels or raster cells), held normalized.
	/// Width and Height are MaxX - MinX and MaxY - MinY.
	/// </summary>
	[Serializable]
	public struct Bounds2Int : IEquatable<Bounds2Int>
	{
		private readonly int minX;
		private readonly int minY;
		private readonly int maxX;
		private readonly int maxY;

		/// <summary>
		/// Creates the rectangle from two opposite corners given in any order.
		/// </summary>
		public Bounds2Int(int x1, int y1, int x2, int y2)
		{
			minX = Math.Min(x1, x2);
			maxX = Math.Max(x1, x2);
			minY = Math.Min(y1, y2);
			maxY = Math.Max(y1, y2);
		}

		/// <summary>
		/// Creates the rectangle from two opposite corners given in any order.
		/// </summary>
		public Bounds2Int(Point2<int> corner1, Point2<int> corner2)
			: this(corner1.X, corner1.Y, corner2.X, corner2.Y)
		{
		}

		public int X
		{
			get { return minX; }
		}

		public int Y
		{
			get { return minY; }
		}

		public int Width
		{
			get { return maxX - minX; }
		}

		public int Height
		{
			get { return maxY - minY; }
		}

		public int MinX
		{
			get { return minX; }
		}

		public int MinY
		{
			get { return minY; }
		}

		public int MaxX
		{
			get { return maxX; }
		}

		public int MaxY
		{
			get { return maxY; }
		}

		public bool Equals(Bounds2Int other)
		{
			return minX == other.minX && minY == other.minY && maxX == other.maxX && maxY == other.maxY;
		}

		public override bool Equals(object obj)
		{
			return obj is Bounds2Int && Equals((Bounds2Int)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return ((minX * 397 ^ minY) * 397 ^ maxX) * 397 ^ maxY;
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", minX, minY, maxX, maxY);
		}
	}
}
