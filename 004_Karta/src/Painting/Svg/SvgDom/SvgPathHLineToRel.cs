using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Horizontal line by a distance from the current point ('h'); the distance can be
	/// changed, so that consecutive segments can be merged into one.
	/// </summary>
	public class SvgPathHLineToRel : SvgPathSegmentBase, ISvgPathHLineToRel
	{
		public SvgPathHLineToRel(double dx)
			: base(SvgPathSegmentType.HLineToRel)
		{
			DX = dx;
		}

		#region ISvgPathHLineToRel Members

		public double DX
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
