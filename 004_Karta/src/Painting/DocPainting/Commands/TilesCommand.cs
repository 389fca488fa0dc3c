/*
 * Wraps a set of tile placements and, when painted, passes them to the painter's DrawImageTiles
 * without using the owning document.
 */
using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class TilesCommand : IMapPaintDocCommand
	{
		private readonly TilePlacements tiles;
		
		public TilesCommand(TilePlacements tiles)
		{
			this.tiles = tiles;
		}
		
		public TilePlacements Tiles
		{
			get { return tiles; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.DrawImageTiles(tiles);
		}
	}
}
