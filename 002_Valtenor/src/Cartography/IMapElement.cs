/*
 * Contract for a map element that reports the integer id of its owning layer.
 */
namespace Valtenor.Cartography
{
	public interface IMapElement
	{
		int OwnerLayerId { get; }
	}
}
