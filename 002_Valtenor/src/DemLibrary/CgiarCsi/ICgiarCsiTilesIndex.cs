/*
 * Contract that answers whether a tile exists at integer x, y coordinates.
 */
namespace Valtenor.DemLibrary.CgiarCsi
{
	public interface ICgiarCsiTilesIndex
	{
		bool TileExists( int x, int y );
	}
}
