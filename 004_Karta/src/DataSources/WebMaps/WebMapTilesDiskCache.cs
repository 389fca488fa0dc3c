using System.IO;
using Valtenor.Common.Caching;
using Karta.DataSources.WebMaps.Providers;

namespace Karta.DataSources.WebMaps
{
    /// <summary>
    /// Stores logically and physically Web Map tiles on disk.
    /// Physically tiles are stored in <see cref="WebTilesDirectoryName"/> direcory under Disk Cache.
    /// </summary>
    public class WebMapTilesDiskCache : IWebMapTilesDiskCache
    {
        /// <summary>
        /// Cached tiles sit under this subdirectory of the shared disk cache, so clearing it leaves
        /// other cached files alone.
        /// </summary>
        public const string WebTilesDirectoryName = "WebTiles";

        /// <summary>
        /// Disk based cache for all files
        /// </summary>
        private readonly IDiskCache diskCache;

        private readonly IWebMapTilesCacheIndex tilesCacheIndex;

        /// <summary>
        /// Leaves both dependencies null, so ClearWholeCache and GetFullPathForTileInCache throw
        /// NullReferenceException on an instance built this way.
        /// </summary>
        public WebMapTilesDiskCache()
        {
        }

        public WebMapTilesDiskCache(IDiskCache diskCache, IWebMapTilesCacheIndex tilesCacheIndex)
        {
            this.diskCache = diskCache;
            this.tilesCacheIndex = tilesCacheIndex;
        }

        public void ClearWholeCache()
        {
            // The index is emptied before the files are deleted; if deleting the directory throws,
            // the index already lists nothing.
            tilesCacheIndex.Clear();
            diskCache.ClearCacheDirectory(WebTilesDirectoryName);
        }

        public string GetFullPathForTileInCache(IWebMapProvider provider, string localTileFileName)
        {
            // Gives a path relative to the cache root, e.g. provider "OpenSeaMap" and tile
            // "5/17/10.png" become "WebTiles\OpenSeaMap\5/17/10.png"; the provider name must
            // therefore be usable as a directory name.
            string filepath = Path.Combine(WebTilesDirectoryName, Path.Combine(provider.WebMapProviderName, localTileFileName));
            return diskCache.GetFullFilePath(filepath);
        }
    }
}
