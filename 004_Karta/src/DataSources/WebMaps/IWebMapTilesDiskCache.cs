/*
 * Resolves a provider's tile file name to a full cache path, and can clear the whole cache.
 */
namespace Karta.DataSources.WebMaps
{
    public interface IWebMapTilesDiskCache
    {
        #region Functions

        void ClearWholeCache();

        string GetFullPathForTileInCache(IWebMapProvider provider, string localTileFileName);

        #endregion
    }
}
