/*
 * Holds two small float tolerances, the second being the first squared.
 */
namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
	internal static class Constants
	{
		public const float EPS = 0.000001f;
		public const float EPS2 = 0.000001f * 0.000001f;
	} // class Constants;
}
