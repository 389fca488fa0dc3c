/*
 * Contour line contract that exposes elevation, a closed flag, double-precision points and bounds.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Contours
{
	public interface IContourLine
	{
		double Elevation { get; }
		bool IsClosed { get; }
		IPointD2List Points { get; }
		Bounds2 Bounds { get; }
	}
}
