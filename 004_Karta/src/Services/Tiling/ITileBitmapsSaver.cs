/*
 * Saves tile bitmaps from one rendered bitmap. It is given the requested and actual tile counts,
 * the zoom, the tile position and the last tile's coordinates, and it returns an int.
 */
using Valtenor.Geometry;
using Valtenor.Imaging;

namespace Karta.Services.Tiling {
    public interface ITileBitmapsSaver {
        int SaveTileBitmaps(IBitmap bitmap, TileGenerationSettings tileGenerationSettings, int tilesHorizontal, int tilesVertical,
            int actualTilesHorizontal, int actualTilesVertical, int zoomLevel, int tileX, int tileY, Point2<int> lastTileCoords);
    }
}
