/*
 * Polygon contract with a vertex count and a double-precision vertex list.
 */
namespace Valtenor.Geometry
{
	public interface IPolygonD
	{
		int VerticesCount { get; }
		IPointD2List Vertices { get; }
	}
}
