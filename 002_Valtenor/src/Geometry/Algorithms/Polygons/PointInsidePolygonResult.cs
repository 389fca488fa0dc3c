/*
 * Four outcomes of a point-in-polygon test: strictly inside, strictly outside, on an edge, or on a
 * vertex.
 */
namespace Valtenor.Geometry.Algorithms.Polygons
{
	public enum PointInsidePolygonResult
	{
		StrictlyInside,
		StrictlyOutside,
		OnEdge,
		Vertex
	}
}
