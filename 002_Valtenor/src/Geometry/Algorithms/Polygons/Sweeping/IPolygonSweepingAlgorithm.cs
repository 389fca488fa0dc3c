using System.Collections.Generic;
using Valtenor.Geometry.Algorithms.Curves.CurveInterpolation;
using Valtenor.Geometry.Algorithms.Polygons.Sweeping.Topology;

namespace Valtenor.Geometry.Algorithms.Polygons.Sweeping
{
	/// <summary>
	/// We use the term "polygon sweeping" for "adding values along the wall of a polygon". Not to be confused with simple
	/// polygon buffering.
	/// </summary>
	public interface IPolygonSweepingAlgorithm
	{
		/// <summary>
		/// Builds the tangent points from scratch.
		/// </summary>
		IList<WallTangent> GenerateTangentialPoints( IPointF2List firstRing, IPointF2List secondRing, CurveInterpolationParameters parameters );
		/// <summary>
		/// Computes the tangent points again for the same pair of rings.
		/// </summary>
		IList<WallTangent> RecalculateTangentialPoints( IPointF2List firstRing, IPointF2List secondRing, CurveInterpolationParameters parameters );
	}
}
