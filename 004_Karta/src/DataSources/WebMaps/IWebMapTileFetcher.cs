/*
 * Fetches one cached tile, optionally saving it to disk.
 */
namespace Karta.DataSources.WebMaps
{
    public interface IWebMapTileFetcher
    {
        #region Functions

        void FetchTile(CachedWebMapTile tile, bool saveOnDisk);

        #endregion
    }
}
