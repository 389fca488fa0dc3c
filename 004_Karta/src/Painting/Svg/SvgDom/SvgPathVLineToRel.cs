using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Vertical line by a distance from the current point ('v'); the distance can be
	/// changed, so that consecutive segments can be merged into one.
	/// </summary>
	public class SvgPathVLineToRel : SvgPathSegmentBase, ISvgPathVLineToRel
	{
		public SvgPathVLineToRel(double dy)
			: base(SvgPathSegmentType.VLineToRel)
		{
			DY = dy;
		}

		#region ISvgPathVLineToRel Members

		public double DY
		{
			get;
			set;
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
