/*
 * Contract for a mask that maps an integer x, y position and a value to a new float.
 */
using Valtenor.Geometry;

namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
	public interface IImportMask
	{
		float ApplyMask( int x, int y, float val );
	}
}
