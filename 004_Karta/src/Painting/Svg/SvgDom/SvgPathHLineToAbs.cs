using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Horizontal line to an absolute x ('H').
	/// </summary>
	public class SvgPathHLineToAbs : SvgPathSegmentBase, ISvgPathHLineToAbs
	{
		private readonly double x;

		public SvgPathHLineToAbs(double x)
			: base(SvgPathSegmentType.HLineToAbs)
		{
			this.x = x;
		}

		#region ISvgPathHLineToAbs Members

		public double X
		{
			get { return x; }
		}

		#endregion

		/// <summary>
		/// The end point's y comes from the segment before, which this segment does not know,
		/// so it reports no bounds (like the close path segment); callers skip null.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return null;
		}
	}
}
