/*
 * SaveTileBitmaps takes no file, so its target is the MBTiles file passed to BeginSession, and
 * EndSession closes that bracket. The ThreadUnsafe attribute marks instances as not meant for
 * concurrent use.
 */
using Valtenor.Common.GoodPolicies;
using Valtenor.Geometry;
using Valtenor.Imaging;

namespace Karta.Services.Tiling.MBTiles {
    [ThreadUnsafe]
    public interface IMBTilesBitmapsSaver {
        void BeginSession(IMBTilesFile file);

        int SaveTileBitmaps(IBitmap bitmap, TileGenerationSettings tileGenerationSettings, int tilesHorizontal, int tilesVertical,
            int actualTilesHorizontal, int actualTilesVertical, int zoomLevel, int tileX, int tileY, Point2<int> lastTileCoords);

        void EndSession();
    }
}
