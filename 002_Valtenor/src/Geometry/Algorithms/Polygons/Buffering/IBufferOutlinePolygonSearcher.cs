/*
 * Contract that returns an ordered set of integer vertex indices of a polygon, excluded at a given
 * buffer distance.
 */
using System.Diagnostics.CodeAnalysis;
using Wintellect.PowerCollections;

namespace Valtenor.Geometry.Algorithms.Polygons.Buffering
{
	public interface IBufferOutlinePolygonSearcher
	{
		OrderedSet<int> FindExcludedVertices( Polyline2 polygon, double bufferDistance );
	}
}
