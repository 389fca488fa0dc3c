/*
 * Contract that returns a point list offset from a polyline by a float distance under offsetting
 * settings.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Algorithms.Polylines.Offsetting
{
	public interface IPolylineOffsettingAlgorithm
	{
		IPointF2List OffsetPolyline( IPointF2List points, float offset, PolylineOffsettingSettings settings );
	}
}
