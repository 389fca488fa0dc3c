/*
 * Contract whose Polygons property is typed as a list of IPointF2 points.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry
{
	public interface IMultipolygonF
	{
		IList<IPointF2> Polygons { get; }
	}
}
