/*
 * Float line segment contract: endpoints, deltas, length, intersection, and conversion to a ray,
 * forward or inverted.
 */
namespace Valtenor.Geometry
{
	public interface ILineF2
	{
		IPointF2 P1 { get; }
		IPointF2 P2 { get; }
		float DX { get; }
		float DY { get; }
		float Length { get; }

		IPointF2 IntersectWith( ILineF2 line );
		Ray ToRay();
		Ray ToRayInverted();
	}
}
