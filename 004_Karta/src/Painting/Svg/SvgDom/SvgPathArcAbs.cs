using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Elliptical arc from the current point to an absolute end point ('A').
	/// </summary>
	public class SvgPathArcAbs : SvgPathSegmentBase, ISvgPathArcAbs
	{
		private readonly double rx;
		private readonly double ry;
		private readonly double xAxisRotation;
		private readonly bool largeArcFlag;
		private readonly bool sweepFlag;
		private readonly double x;
		private readonly double y;

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ry")]
		[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag")]
		public SvgPathArcAbs(double rx, double ry, double xAxisRotation, bool largeArcFlag, bool sweepFlag, double x, double y)
			: base(SvgPathSegmentType.ArcAbs)
		{
			this.rx = rx;
			this.ry = ry;
			this.xAxisRotation = xAxisRotation;
			this.largeArcFlag = largeArcFlag;
			this.sweepFlag = sweepFlag;
			this.x = x;
			this.y = y;
		}

		#region ISvgPathArcAbs Members

		public double RX
		{
			get { return rx; }
		}

		public double RY
		{
			get { return ry; }
		}

		public double XAxisRotation
		{
			get { return xAxisRotation; }
		}

		public bool LargeArcFlag
		{
			get { return largeArcFlag; }
		}

		public bool SweepFlag
		{
			get { return sweepFlag; }
		}

		public double X
		{
			get { return x; }
		}

		public double Y
		{
			get { return y; }
		}

		#endregion

		/// <summary>
		/// Like the line segments, only the end point is counted; the bulge of the arc is not.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return new Bounds2(x, y);
		}
	}
}
