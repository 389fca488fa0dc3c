/*
 * Bounds contract tied to an SRID: emptiness, bounding box, point and bounds tests, offsetting,
 * polygon construction and string serialisation.
 */
namespace Valtenor.Geometry
{
	public interface IGeometryBounds
	{
		int Srid { get; }
		bool IsEmpty { get; }
		BoundingBox BoundingRectangle { get; }

		IMultipolygonD ConstructBoundingPolygon();
		IGeometryBounds Offset( IPointD2 delta );
		bool IntersectsWith( Bounds2 bounds );
		bool IsInside( double x, double y );
		string SerializeToString();
	}
}
