/*
 * Keeps map tiles for the current web map view by returning tiles already in memory at once and
 * queueing the rest for background worker threads. FetchTiles works out the needed tiles, sorts
 * them nearest the view centre first, drops queued tiles the view no longer needs and queues
 * missing, on-disk or expired ones. Worker threads wait on an auto-reset event, take one tile at a
 * time from the shared queue, fetch it outside the lock and ask the display to redraw that tile's
 * area. The queue and the cache index are shared with the workers and are always touched under a
 * lock on the cache index object. Synchronous requests go to a WebMapTilesManagerForExporting
 * built on the same provider, fetcher and cache index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Valtenor.Common.Threading;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing;
using Karta.MapProjections.WebMercator;
using log4net;

namespace Karta.DataSources.WebMaps
{
    public class WebMapTilesManager : IWebMapTilesManager
    {
        /// <summary>
        /// Lists and events below are shared between the caller of FetchTiles and the worker
        /// threads.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(WebMapTilesManager));
        private bool disposed;
        /// <summary>
        /// Pending tiles in fetch order; index 0 is fetched next, and all access is under lock
        /// (tilesCacheIndex).
        /// </summary>
        private readonly List<CachedWebMapTile> tilesFetchQueue = new List<CachedWebMapTile>();
        /// <summary>
        /// Auto-reset, so each Set wakes at most one waiting worker; Sets made while no worker
        /// waits collapse into one signal.
        /// </summary>
        private readonly AutoResetEvent tilesQueuedEvent = new AutoResetEvent(false);
        private IMapDisplay mapDisplay;
        /// <summary>
        /// Last projection passed to FetchTiles; workers read it to test tile visibility and to
        /// compute redraw areas.
        /// </summary>
        private IMapProjectionSystem mapProjection;
        private readonly IWebMapTilesCacheIndex tilesCacheIndex;
        private readonly ISrsTransformationService srsTransformationService;
        private readonly IWebMapTileFetcher tileFetcher;
        private IWebMapProvider webMapProvider;
        private readonly IThreadPool threadPool;
        /// <summary>
        /// Null until the first asynchronous FetchTiles and again after Shutdown, which makes the
        /// next asynchronous call create a fresh set.
        /// </summary>
        private List<IThread> workerThreads;
        /// <summary>
        /// A double compared against an int counter: 2 gives two threads, while 2.5 would give
        /// three (c = 0, 1, 2).
        /// </summary>
        private double workerThreadsCount = 2;
        private WebMapTilesManagerForExporting tilesManagerForExporting;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMapTilesManager"/> class.
        /// </summary>
        /// <param name="mapDisplay">The interactive map display.</param>
        /// <param name="webMapProvider">The web map provider.</param>
        /// <param name="threadPool">The thread pool.</param>
        /// <param name="tileFetcher">The tile fetcher.</param>
        /// <param name="cacheIndex">The cache index.</param>
        /// <param name="srsTransformationService">The SRS transformation service.</param>
        public WebMapTilesManager(IMapDisplay mapDisplay, IWebMapProvider webMapProvider, IThreadPool threadPool,
            IWebMapTileFetcher tileFetcher,
            IWebMapTilesCacheIndex cacheIndex,
            ISrsTransformationService srsTransformationService)
        {
            this.mapDisplay = mapDisplay;
            this.webMapProvider = webMapProvider;
            this.threadPool = threadPool;
            this.tileFetcher = tileFetcher;
            this.tilesCacheIndex = cacheIndex;
            this.srsTransformationService = srsTransformationService;
            // Gets the same cache index instance, so its lock (tilesCacheIndex) uses the same
            // monitor as this class.
            tilesManagerForExporting = new WebMapTilesManagerForExporting(webMapProvider, tileFetcher, cacheIndex);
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

        public double WorkerThreadsCount
        {
            get
            {
                return workerThreadsCount;
            }

            set
            {
                // Only takes effect the next time worker threads are created.
                workerThreadsCount = value;
            }
        }

        public void ClearMemoryCache()
        {
            // Same lock the workers use, so clearing never overlaps with a worker looking up or
            // adding a tile.
            lock (tilesCacheIndex)
            {
                tilesCacheIndex.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public IList<CachedWebMapTile> FetchTiles(IMapProjectionSystem mapProjection, bool asyncMode)
        {
            // Only Web Mercator projections get tiles; any other projection yields an empty list
            // and queues nothing.
            if (!(mapProjection is WebMercatorProjection))
            {
                return new List<CachedWebMapTile>();
            }

            WebMercatorProjection webMercatorProjection = (WebMercatorProjection)mapProjection;

            // Stored before the synchronous branch too, so workers still running judge visibility
            // against the newest view.
            this.mapProjection = mapProjection;

            if (!asyncMode)
            {
                // Synchronous mode fetches everything on the calling thread and returns without
                // touching the queue or the workers.
                return tilesManagerForExporting.FetchTiles(mapProjection, false);
            }

            if (workerThreads == null)
            {
                CreateWorkerThreads();
            }

            // Tile centres and the map centre are compared in the provider's SRS, hence the
            // transformation of the map centre below.
            List<CachedWebMapTile> tilesNeeded = webMapProvider.ListNeededTiles(mapProjection);

            // order the tiles so that the tile closest to the center is fetched first
            ISrsTransformation coordinateTransformation = srsTransformationService.GetTransformation(mapProjection.CoordinateSrid,
                webMapProvider.Srid);
            IPointD2 mapCenter = coordinateTransformation.Transform(webMercatorProjection.VisibleBounds.Center);
            tilesNeeded.Sort(delegate(CachedWebMapTile a, CachedWebMapTile b)
                {
                    PointD2 aCenter = a.RasterBbox.Bounds.Center;
                    PointD2 bCenter = b.RasterBbox.Bounds.Center;
                    // Manhattan distance: with the map centre at (0,0), a tile centred at (3,4)
                    // scores 7 and one at (-2,1) scores 3, so the second comes first.
                    double aDistanceFromCenter = Math.Abs(aCenter.X - mapCenter.X) + Math.Abs(aCenter.Y - mapCenter.Y);
                    double bDistanceFromCenter = Math.Abs(bCenter.X - mapCenter.X) + Math.Abs(bCenter.Y - mapCenter.Y);
                    return aDistanceFromCenter.CompareTo(bDistanceFromCenter);
                });

            lock (tilesCacheIndex)
            {
                // Drops queued tiles whose key no longer appears in the new list, so a pan or zoom
                // does not keep fetching tiles for the old view.
                tilesFetchQueue.RemoveAll(delegate(CachedWebMapTile tileToInspect)
                {
                    return tilesNeeded.Find(delegate(CachedWebMapTile tileToFind) { return tileToInspect.Key == tileToFind.Key; })
                           == null;
                });
            }

            List<CachedWebMapTile> tilesToShowImmediately = new List<CachedWebMapTile>();

            foreach (CachedWebMapTile tile in tilesNeeded)
            {
                lock (tilesCacheIndex)
                {
                    // Each needed tile is handled in one of three ways: not indexed, on disk, or
                    // in memory.
                    CachedWebMapTile existingTile = tilesCacheIndex.FindTile(tile.Key);

                    if (existingTile == null)
                    {
                        // A tile can already be queued from an earlier call that no worker has
                        // reached yet; queueing it again would fetch it twice.
                        if (IsTileAlreadyQueuedForFetching(tile))
                        {
                            continue;
                        }

                        // Appended after the earlier queued tiles, so tiles left from the previous
                        // call keep their place ahead of new ones.
                        tilesFetchQueue.Add(tile);
                        tilesQueuedEvent.Set();
                    }
                    else
                    {
                        // Tiles held only on disk are queued so a worker can load them; they are
                        // not returned for immediate drawing.
                        if (existingTile.CacheStatus == WebMapTileCacheStatus.CachedOnDisk)
                        {
                            bool existsInQueue = false;
                            foreach (CachedWebMapTile tile2 in tilesFetchQueue)
                            {
                                if (String.Compare(tile2.Key, tile.Key, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    existsInQueue = true;
                                    break;
                                }
                            }

                            if (existsInQueue)
                            {
                                continue;
                            }

                            // The indexed instance is queued rather than the new one, so the
                            // worker updates the object the index already holds.
                            tilesFetchQueue.Add(existingTile);
                            tilesQueuedEvent.Set();
                        }
                        else if (existingTile.CacheStatus == WebMapTileCacheStatus.CachedInMemory)
                        {
                            // Expiry only applies online: with a caching interval of one hour, a
                            // tile created 90 minutes ago is refetched, one created 30 minutes ago
                            // is drawn now.
                            if (!existingTile.WebMapProvider.OfflineMode
                                &&
                                DateTime.Now - existingTile.TileCreationTime >= tile.WebMapProvider.TileCachingInterval)
                            {
                                // Removing it from the index lets the worker find no entry and add
                                // the tile again with status BeingFetched.
                                tilesCacheIndex.RemoveTile(existingTile.Key);
                                tilesFetchQueue.Add(existingTile);
                                tilesQueuedEvent.Set();
                            }
                            else
                            {
                                // Tiles with any other status, such as BeingFetched, fall through
                                // every branch and are neither queued nor returned.
                                tilesToShowImmediately.Add(existingTile);
                            }
                        }
                    }
                }
            }

            return tilesToShowImmediately;
        }

        /// <summary>
        /// Signals every worker to stop but does not wait for them to finish.
        /// </summary>
        public void Shutdown(TimeSpan workerThreadShutdownTimeout)
        {
            log.Info("Shutting down.");
            if (workerThreads != null)
            {
                foreach (IThread workerThread in workerThreads)
                {
                    workerThread.SignalToStop();
                }

                workerThreads = null;
            }

            log.Info("All worker threads have now been shutdown.");
        }

        /// <summary>
        /// The disposed flag makes a second Dispose do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (tilesManagerForExporting != null)
                    {
                        tilesManagerForExporting.Dispose();
                    }

                    // Workers are signalled before the event is closed; a worker that then waits
                    // on the closed event ends through the ObjectDisposedException catch.
                    Shutdown(TimeSpan.FromMilliseconds(500));
                    tilesQueuedEvent.Close();
                }

                disposed = true;
            }
        }

        private void CreateWorkerThreads()
        {
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Creating {0} worker threads", workerThreadsCount);
            }

            workerThreads = new List<IThread>();
            for (int c = 0; c < workerThreadsCount; ++c)
            {
                // Each thread runs FetchQueuedTiles and receives its own IThread, whose stop
                // signal it waits on.
                IThread workerThread = threadPool.CreateThread(
                    FetchQueuedTiles);
                workerThread.Name =
                    string.Format(CultureInfo.InvariantCulture, "Web Tiles Fetcher {0}", workerThread.ManagedThreadId);
                workerThreads.Add(workerThread);
                workerThread.Start();
            }
        }

        /// <summary>
        /// Takes the head of the queue and fetches it; returns null when the queue is empty or the
        /// index holds the tile with a status other than CachedOnDisk or BeingFetched.
        /// </summary>
        private CachedWebMapTile FetchNextQueuedTile(bool asyncMode)
        {
            CachedWebMapTile firstTile;

            lock (tilesCacheIndex)
            {
                if (tilesFetchQueue.Count == 0)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("FetchQueuedTiles() - false alarm, there are no more tile requests in the queue.");
                    }

                    return null;
                }

                firstTile = tilesFetchQueue[0];
                tilesFetchQueue.RemoveAt(0);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(CultureInfo.InvariantCulture, "FetchQueuedTiles() - tile {0} is to be processed.", firstTile);
                }

                if (tilesFetchQueue.Count > 0)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("FetchQueuedTiles() - there are still some tiles in the queue, setting the tilesFetchQueue event.");
                    }

                    // Only one worker is woken per Set, so the worker that takes a tile wakes the
                    // next one while tiles remain.
                    tilesQueuedEvent.Set();
                }

                CachedWebMapTile existingTile = tilesCacheIndex.FindTile(firstTile.Key);
                if (existingTile != null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("FetchQueuedTiles() - the tile is already indexed.");
                    }

                    if (existingTile.CacheStatus != WebMapTileCacheStatus.CachedOnDisk &&
                        existingTile.CacheStatus != WebMapTileCacheStatus.BeingFetched)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("FetchQueuedTiles() - the tile is already indexed, but with unexpected status: {0}.",
                                existingTile.CacheStatus);
                        }

                        return null;
                    }

                    // Marking the indexed tile under the lock tells FetchTiles not to return or
                    // requeue it while the fetch runs.
                    existingTile.CacheStatus = WebMapTileCacheStatus.BeingFetched;
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("FetchQueuedTiles() - the tile is not indexed, adding it to the index.");
                    }

                    firstTile.CacheStatus = WebMapTileCacheStatus.BeingFetched;
                    tilesCacheIndex.AddTile(firstTile);
                }
            }

            // Called outside the lock so other workers and FetchTiles are not blocked while the
            // tile is fetched.
            tileFetcher.FetchTile(firstTile, true);

            if (log.IsDebugEnabled)
            {
                log.Debug("Tile fetched");
            }

            if (asyncMode && mapDisplay != null)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Interactive view");
                }

                // A redraw is only asked for when the fetch left the tile cached and it is still
                // visible in the latest projection, which may have changed during the fetch.
                if ((firstTile.CacheStatus == WebMapTileCacheStatus.CachedInMemory ||
                     firstTile.CacheStatus == WebMapTileCacheStatus.CachedOnDisk) &&
                    firstTile.WebMapProvider.IsTileVisible(firstTile, mapProjection))
                {
                    InvalidateDisplayForTile(firstTile);
                }
            }

            return firstTile;
        }

        private void InvalidateDisplayForTile(CachedWebMapTile tile)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("InvalidateDisplayForTile {0}", tile);
            }

            // Converts the tile's extent into a pixel rectangle for the current view, so only that
            // part of the display is redrawn.
            Bounds2Int invalidatedArea = TilingHelper.GetTileViewRectangle(tile, mapProjection);
            mapDisplay.InvalidateViewArea(invalidatedArea.X, invalidatedArea.Y,
                invalidatedArea.Width, invalidatedArea.Height);
        }

        /// <summary>
        /// Linear scan with a case-insensitive key comparison; the caller must hold the lock on
        /// tilesCacheIndex.
        /// </summary>
        private bool IsTileAlreadyQueuedForFetching(CachedWebMapTile tile)
        {
            bool tileExists = false;
            foreach (CachedWebMapTile tile2 in tilesFetchQueue)
            {
                if (String.Compare(tile2.Key, tile.Key, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    tileExists = true;
                    break;
                }
            }

            return tileExists;
        }

        /// <summary>
        /// Fetches the queued tiles in the background. The method runs in a separate thread.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void FetchQueuedTiles(IThread thread)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("FetchQueuedTiles worker thread started");
            }

            try
            {
                // The stop signal is placed first: WaitAny reports the lowest index when both
                // handles are set, so stopping wins over pending tiles.
                WaitHandle[] waitHandles = new WaitHandle[] { thread.ThreadStopSignal, tilesQueuedEvent };
                while (true)
                {
                    int index = WaitHandle.WaitAny(waitHandles);
                    if (index == 0)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("FetchQueuedTiles() exiting, the thread was signalled to stop");
                        }

                        break;
                    }

                    log.Debug("FetchQueuedTiles() - a new tile request is in the queue.");

                    // Its return value is ignored; an empty queue or an unexpected status just
                    // sends the worker back to waiting.
                    FetchNextQueuedTile(true);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                log.Error("FetchQueuedTiles worker thread failed", ex);
                // Any other failure is logged and rethrown, which ends this worker's loop.
                throw;
            }
        }
    }
}
