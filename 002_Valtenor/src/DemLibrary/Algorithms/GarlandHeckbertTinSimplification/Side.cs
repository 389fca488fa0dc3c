/*
 * Internal enum for left, on and right, valued -1, 0 and 1 to match a sign.
 */
namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
	internal enum Side
	{
		Left = -1,
		On = 0,
		Right = 1
	} // enum Side;
}
