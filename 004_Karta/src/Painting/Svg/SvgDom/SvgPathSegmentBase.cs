/*
 * Base for path segments: the segment type is fixed at construction, and each subclass reports its
 * bounds, or null when it has none.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public abstract class SvgPathSegmentBase : ISvgPathSegment
	{
		private SvgPathSegmentType segmentType;

	    public SvgPathSegmentType SegmentType
	    {
	        get { return segmentType; }
	    }

	    protected SvgPathSegmentBase(SvgPathSegmentType segmentType)
		{
			this.segmentType = segmentType;
		}

	    public abstract Bounds2 CalculateBounds();
	}
}
