/*
 * Contract for an object that carries a readable and writable integer token.
 */
namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
	public interface ILabelled
	{
		int Token { get; set; }
	}
}
