/*
 * Contract that classifies a point against a polygon vertex list as inside, outside, on an edge or
 * on a vertex.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.Algorithms.Polygons
{
	public interface IPointInsidePolygonAlgorithm2
	{
		PointInsidePolygonResult IsPointInsidePolygon( IPointD2 point, IList<IPointD2> polygon );
	}
}
