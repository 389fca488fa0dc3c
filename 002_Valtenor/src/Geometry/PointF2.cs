using System;
using System.Diagnostics;
using System.Globalization;

namespace Valtenor.Geometry
{
	/// <summary>
	/// Immutable point in float coordinates; the value-type twin of <see cref="PointF2C"/>.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("({x},{y})")]
	public struct PointF2 : IPointF2, IEquatable<IPointF2>
	{
		private readonly float x;
		private readonly float y;

		public PointF2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float X
		{
			[DebuggerStepThrough]
			get { return x; }
		}

		public float Y
		{
			[DebuggerStepThrough]
			get { return y; }
		}

		/// <summary>
		/// Returns a new PointF2 and leaves this instance unchanged.
		/// </summary>
		public IPointF2 Add(IPointF2 point)
		{
			return new PointF2(x + point.X, y + point.Y);
		}

		public IPointF2 Subtract(IPointF2 point)
		{
			return new PointF2(x - point.X, y - point.Y);
		}

		public bool Equals(IPointF2 other)
		{
			if (other == null)
				return false;
			return x.Equals(other.X) && y.Equals(other.Y);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IPointF2);
		}

		/// <summary>
		/// Same hash as <see cref="PointF2C"/>, so equal points of both kinds hash alike.
		/// </summary>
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
