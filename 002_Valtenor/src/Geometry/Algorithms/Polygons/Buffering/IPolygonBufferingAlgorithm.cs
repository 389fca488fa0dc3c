namespace Valtenor.Geometry.Algorithms.Polygons.Buffering
{
	/// <summary>
	/// Abstraction of buffering algorithm over a polygon outline; allows any buffering algorithm
	/// to take a polygon/polyline and a distance d, and produce a new polygon/polyline that
	/// represents the "original polygon/polyline extruded/inflated by distance d". It's a generic
	/// buffering algorithm that works on any general Polyline2, but may be tuned for special types
	/// of polylines, paths, polygons...<br />
	/// Should also work on open polylines (e.g. a line that creates a buffer around it, the resulting
	/// polygon looking like a rectangle that contains the original line).
	/// </summary>
	public interface IPolygonBufferingAlgorithm
	{
		/// <returns>A new polyline that represents the extruded polygon that contains the original polygon within it.</returns>
		PolygonBuffer CalculatePolygonBuffer( Polyline2 polygon, double distance );
	}
}
