/*
 * Read-only contract for a point with double X and Y.
 */
namespace Valtenor.Geometry
{
	public interface IPointD2
	{
		double X { get; }
		double Y { get; }
	}
}
