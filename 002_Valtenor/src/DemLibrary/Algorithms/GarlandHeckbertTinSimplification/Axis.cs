/*
 * Internal enum that lists four axis identifiers: X, Y, Z and W.
 */
namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
	internal enum Axis
	{
		X,
		Y,
		Z,
		W
	};
}
