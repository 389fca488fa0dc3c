namespace Valtenor.Geometry.Algorithms.Polygons
{
	/// <summary>
	/// Implementations of this interface will know how to efficiently determine the "center point" of an arbitrarily complex polygon
	/// (some may work for simple polygons, some for complex ones) and work relatively fast.
	/// </summary>
	public interface IPolygonCenterPointFinder
	{
		/// <summary>
		/// Returns one point chosen to stand for the polygon.
		/// </summary>
		PointD2 FindCenterPoint( IPointD2List polygonPoints );
	}
}
