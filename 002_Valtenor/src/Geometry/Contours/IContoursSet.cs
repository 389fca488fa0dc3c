/*
 * Contract for contours that share one SRID and bounding box, grouped by elevation: groups or
 * single contours are added, looked up or tested by elevation, enumerated whole or through a
 * predicate on elevation, or cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Contours
{
	public interface IContoursSet
	{
		int Srid { get; }
		BoundingBox BoundingBox { get; }

		void AddElevation( IContoursForElevation elevation );
		void AddContour( IContourLine contourLine );
		void Clear();
		IEnumerable<IContoursForElevation> EnumerateElevations();
		IEnumerable<IContoursForElevation> EnumerateElevations( Func<double, bool> elevationFilter );
		IContoursForElevation GetContoursForElevation( double elevation );
		bool HasContoursForElevation( double elevation );
	}
}
