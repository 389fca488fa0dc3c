namespace Valtenor.Geometry.Algorithms.HitTesting
{
	/// <summary>
	/// Check if a point lies near (or on) a polyline.
	/// </summary>
	public interface IPolylineHitTestingAlgorithm
	{
		/// <summary>
		/// Takes a polyline (generic, so it can accept open and closed polylines), and checks if a test point lies within maxDistance
		/// from any line segment that belongs to the poyline.
		/// </summary>
		/// <param name="polylinePoints">"Generic" polyline</param>
		HitTestingResult HitTest( IPointF2List polylinePoints, float testPointX, float testPointY, float maxDistance );
	}
}
