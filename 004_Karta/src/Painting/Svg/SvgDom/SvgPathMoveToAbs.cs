using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Defines a path segment with absolue coordinates to which the current point should
	/// be moved before drawing.
	/// </summary>
	public class SvgPathMoveToAbs : SvgPathSegmentBase, ISvgPathMoveToAbs
	{
		private readonly double x;
		private readonly double y;

		public SvgPathMoveToAbs(double x, double y)
			: base(SvgPathSegmentType.MoveToAbs)
		{
			this.x = x;
			this.y = y;
		}

		#region ISvgPathMoveToAbs Members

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
	    /// A move adds its target point to the bounds even though nothing is drawn there.
	    /// </summary>
	    public override Bounds2 CalculateBounds()
	    {
	        return new Bounds2(x, y);
	    }
	}
}
