/*
 * Maps a root directory, a zoom level and a tile's x and y to a tile file name.
 */
namespace Karta.Services.Tiling {
    public interface ITileStorage {
        string GetTileFileName(string rootDirectory, int zoomLevel, int tileX, int tileY);
    }
}
