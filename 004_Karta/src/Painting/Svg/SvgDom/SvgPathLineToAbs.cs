/*
 * Represents a straight line to an absolute point, storing that point's coordinates.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgPathLineToAbs : SvgPathSegmentBase, ISvgPathLineToAbs
	{
		private readonly double x;
		private readonly double y;

		public SvgPathLineToAbs(double x, double y)
			: base(SvgPathSegmentType.LineToAbs)
		{
			this.x = x;
			this.y = y;
		}

		#region ISvgPathLineToAbs Members

		public double X
		{
			get { return x; }
		}

		public double Y
		{
			get { return y; }
		}

		#endregion

	    public override Bounds2 CalculateBounds()
	    {
	        // Covers only the end point; the start point is left to the preceding segment's
	        // bounds.
	        return new Bounds2(x, y);
	    }
	}
}
