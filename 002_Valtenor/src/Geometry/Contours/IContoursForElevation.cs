/*
 * Contract that groups the contour lines of one elevation, with bounds, an emptiness check, adding
 * and enumeration.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.Contours
{
	public interface IContoursForElevation
	{
		double Elevation { get; }
		bool IsEmpty { get; }
		Bounds2 Bounds { get; }

		void AddContourLine( IContourLine contourLine );
		IEnumerable<IContourLine> EnumerateLines();
	}
}
