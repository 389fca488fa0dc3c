/*
 * Contract that exposes a list of double-precision polygons.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry
{
	public interface IMultipolygonD
	{
		IList<IPolygonD> Polygons { get; }
	}
}
