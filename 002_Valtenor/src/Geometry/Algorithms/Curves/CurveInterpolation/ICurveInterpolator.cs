/*
 * Contract that interpolates a curve through a point list and returns line-string info.
 */
namespace Valtenor.Geometry.Algorithms.Curves.CurveInterpolation
{
	public interface ICurveInterpolator
	{
		LineStringInfo InterpolateCurve( IPointF2List points, CurveInterpolationParameters parameters );
	}
}
