/*
 * Builds an SVG path element as an ordered list of segments. Each drawing method appends one
 * matching segment object to the end of that list. Its bounds are the union of every segment's own
 * bounds.
 */
using System.Collections.Generic;
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgPathElement : SvgStylableElementBase, ISvgPathElement
	{
		private List<ISvgPathSegment> segments = new List<ISvgPathSegment>();

		#region ISvgPathElement Members

		/// <summary>
		/// Live list in drawing order; callers can add or remove segments directly.
		/// </summary>
		public IList<ISvgPathSegment> Segments
		{
			get { return segments; }
		}

		public void ArcAbs(double rx, double ry, double xAxisRotation, bool largeArcFlag, bool sweepFlag, double x, double y)
		{
			segments.Add(new SvgPathArcAbs(rx, ry, xAxisRotation, largeArcFlag, sweepFlag, x, y));
		}

		public void ClosePath()
		{
			segments.Add(new SvgPathClosePath());
		}

		public void LineToAbs(double x, double y)
		{
			segments.Add(new SvgPathLineToAbs(x, y));
		}

		public void LineToRel(double dx, double dy)
		{
			segments.Add(new SvgPathLineToRel(dx, dy));
		}

		public void MoveToAbs(double x, double y)
		{
			segments.Add(new SvgPathMoveToAbs(x, y));
		}

		public void HLineToAbs(double x)
		{
			segments.Add(new SvgPathHLineToAbs(x));
		}

		public void VLineToAbs(double y)
		{
			segments.Add(new SvgPathVLineToAbs(y));
		}

		#endregion

	    public override Bounds2 CalculateBounds()
	    {
	        // Starts empty and grows with each segment's box; a path with no segments, or with
	        // only close-path segments, returns this empty Bounds2 unchanged.
	        Bounds2 bounds = new Bounds2();

            foreach (var segment in Segments)
            {
                var segBounds = segment.CalculateBounds();
                // ClosePath returns null, so it is skipped here.
                if(segBounds != null)
                {
                    bounds.ExtendWith(segBounds);
                }
            }

	        return bounds;
	    }
	}
}
