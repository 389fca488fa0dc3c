/*
 * Fetches every tile a projection needs on the calling thread and returns the ones that end up in
 * memory, with no queue and no background threads. Tiles already in memory are reused as they are.
 * Every other tile is fetched right away while the lock on the shared cache index is held.
 */
using System;
using System.Collections.Generic;
using Valtenor.MapProjections;

namespace Karta.DataSources.WebMaps
{
    /// <summary>
    /// Class for retrieving web tiles. It uses the current thread so no background thread is created.
    /// </summary>
    public class WebMapTilesManagerForExporting : IWebMapTilesManager
    {
        private bool disposed;

        private readonly IWebMapTilesCacheIndex tilesCacheIndex;
        private readonly IWebMapTileFetcher tileFetcher;
        private IWebMapProvider webMapProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMapTilesManagerForExporting"/> class.
        /// </summary>
        /// <param name="webMapProvider">The web map provider.</param>
        /// <param name="tileFetcher">The tile fetcher.</param>
        /// <param name="cacheIndex">The cache index.</param>
        public WebMapTilesManagerForExporting(IWebMapProvider webMapProvider, IWebMapTileFetcher tileFetcher, IWebMapTilesCacheIndex cacheIndex)
        {
            this.webMapProvider = webMapProvider;
            this.tileFetcher = tileFetcher;
            this.tilesCacheIndex = cacheIndex;
        }

        /// <summary>
        /// Gets the web map provider.
        /// </summary>
        public IWebMapProvider WebMapProvider
        {
            get
            {
                return webMapProvider;
            }
        }

        public bool OfflineMode
        {
            get
            {
                return webMapProvider.OfflineMode;
            }

            set
            {
                webMapProvider.OfflineMode = value;
            }
        }

        public IList<CachedWebMapTile> FetchTiles(IMapProjectionSystem mapProjection, bool asyncMode)
        {
            if (asyncMode)
            {
                // Fetching happens on the caller's thread, so asynchronous requests are refused
                // outright.
                throw new InvalidOperationException("This class should not be used for asynchronous mode.");
            }

            List<CachedWebMapTile> tilesNeeded = webMapProvider.ListNeededTiles(mapProjection);

            List<CachedWebMapTile> tilesToShowImmediately = new List<CachedWebMapTile>();

            foreach (CachedWebMapTile tile in tilesNeeded)
            {
                lock (tilesCacheIndex)
                {
                    CachedWebMapTile existingTile = tilesCacheIndex.FindTile(tile.Key);

                    // Any tile already in memory is reused without the age check the interactive
                    // manager applies.
                    if (existingTile != null && existingTile.CacheStatus == WebMapTileCacheStatus.CachedInMemory)
                    {
                        tilesToShowImmediately.Add(existingTile);
                        continue;
                    }

                    // Runs under the lock on the cache index, so other users of the same index
                    // wait while the tile is fetched.
                    tileFetcher.FetchTile(tile, false);
                    // A tile whose fetch leaves it with any other status is not returned.
                    if (tile.CacheStatus == WebMapTileCacheStatus.CachedInMemory)
                    {
                        tilesToShowImmediately.Add(tile);
                    }
                }
            }

            return tilesToShowImmediately;
        }

        /// <summary>
        /// Nothing to stop, as no threads are created.
        /// </summary>
        public void Shutdown(TimeSpan workerThreadShutdownTimeout)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // No resources are held, so disposing only records that it happened.
                disposed = true;
            }
        }
    }
}
