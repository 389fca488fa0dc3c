/*
 * Contract that triangulates a list of float points into a list of Triad values from the SHull
 * namespace.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry.Algorithms.Polygons.Triangulation.SHull;

namespace Valtenor.Geometry.Algorithms.Polygons.Triangulation
{
	public interface ITriangulationAlgorithm
	{
		IList<Triad> Triangulate( IList<IPointF2> points );
	}
}
