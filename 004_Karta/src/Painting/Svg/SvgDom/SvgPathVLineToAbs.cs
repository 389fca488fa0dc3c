using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Vertical line to an absolute y ('V').
	/// </summary>
	public class SvgPathVLineToAbs : SvgPathSegmentBase, ISvgPathVLineToAbs
	{
		private readonly double y;

		public SvgPathVLineToAbs(double y)
			: base(SvgPathSegmentType.VLineToAbs)
		{
			this.y = y;
		}

		#region ISvgPathVLineToAbs Members

		public double Y
		{
			get { return y; }
		}

		#endregion

		/// <summary>
		/// The end point's x comes from the segment before, which this segment does not know,
		/// so it reports no bounds (like the close path segment); callers skip null.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return null;
		}
	}
}
