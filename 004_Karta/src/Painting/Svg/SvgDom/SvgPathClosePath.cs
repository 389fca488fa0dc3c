/*
 * Represents the close-path segment of an SVG path.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgPathClosePath : SvgPathSegmentBase, ISvgPathClosePath
	{
		public SvgPathClosePath()
			: base(SvgPathSegmentType.ClosePath)
		{
		}

		public override Bounds2 CalculateBounds()
		{
			// Closing adds no new point, so this returns null; SvgPathElement skips null bounds.
			return null;
		}
	}
}
