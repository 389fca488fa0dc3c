using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Line by an offset from the current point ('l').
	/// </summary>
	public class SvgPathLineToRel : SvgPathSegmentBase, ISvgPathLineToRel
	{
		private readonly double dx;
		private readonly double dy;

		public SvgPathLineToRel(double dx, double dy)
			: base(SvgPathSegmentType.LineToRel)
		{
			this.dx = dx;
			this.dy = dy;
		}

		#region ISvgPathLineToRel Members

		public double DX
		{
			get { return dx; }
		}

		public double DY
		{
			get { return dy; }
		}

		#endregion

		/// <summary>
		/// A relative segment has no absolute position of its own, so it reports no bounds;
		/// callers skip null.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return null;
		}
	}
}
